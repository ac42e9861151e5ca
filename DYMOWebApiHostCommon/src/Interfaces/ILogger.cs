using System;

namespace DYMO.WebApi.Host.Common.Interfaces
{
	/// <summary>
	/// The web service's log: Setup attaches the log file, then entries are written to it.
	/// </summary>
	public interface ILogger
	{
		void LogException(string text, Exception ex = null);

		void LogInfo(string text);

		void Setup(string logFileName);
	}
}
