using System;
using System.IO;

namespace DYMO.CrossPlatform.Common
{
	/// <summary>
	/// The application log: one line per entry, appended to DYMOConnect.log in Library/DYMOConnect under the
	/// documents folder, the folder the support tool collects.
	/// </summary>
	public static class DYMOLog
	{
		static readonly object _lock = new object ();

		public static string LogFolder => Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments), "Library", "DYMOConnect");

		public static string LogFile => Path.Combine (LogFolder, "DYMOConnect.log");

		public static void Info (string message) => Write ("INFO", message);

		public static void Error (Exception exception) => Write ("ERROR", exception?.ToString () ?? "(no exception)");

		static void Write (string level, string message)
		{
			try {
				lock (_lock) {
					Directory.CreateDirectory (LogFolder);
					File.AppendAllText (LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {message}{Environment.NewLine}");
				}
			} catch (IOException) {
			} catch (UnauthorizedAccessException) {
			}
		}
	}
}
