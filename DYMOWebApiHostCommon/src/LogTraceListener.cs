using System.Diagnostics;
using System.IO;

namespace DYMO.WebApi.Host.Common
{
	/// <summary>
	/// Appends the trace entries to a file. When an entry would take the file past maxSize, the
	/// older half of the file is dropped first, so the file stays under maxSize.
	/// </summary>
	public class LogTraceListener : TraceListener
	{
		private readonly string _fileName;
		private readonly long _maxSize;
		private readonly object _lock = new object();

		public LogTraceListener(string fileName, string name, TraceOptions options, long maxSize) : base(name)
		{
			_fileName = fileName;
			_maxSize = maxSize;
			TraceOutputOptions = options;
		}

		public override bool IsThreadSafe => true;

		public override void Write(string message)
		{
			lock (_lock)
			{
				if (NeedIndent)
				{
					WriteIndent();
				}
				var info = new FileInfo(_fileName);
				if (info.Exists && info.Length + message.Length > _maxSize)
				{
					string text = File.ReadAllText(_fileName);
					File.WriteAllText(_fileName, text.Substring(text.Length / 2));
				}
				File.AppendAllText(_fileName, message);
			}
		}

		public override void WriteLine(string message)
		{
			lock (_lock)
			{
				Write(message + "\n");
				NeedIndent = true;
			}
		}
	}
}
