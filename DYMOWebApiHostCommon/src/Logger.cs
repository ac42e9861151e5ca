/*
 * Sends error and information messages through System.Diagnostics.Trace, reached via a shared
 * instance created on first access. Setup adds a file-backed listener, so it should run before
 * logging if entries are to reach the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using DYMO.WebApi.Host.Common.Interfaces;

namespace DYMO.WebApi.Host.Common
{
    public class Logger : ILogger
	{
		private const string ListenerName = "DYMOWebService.log";
		private const int MaxLogSize = 16777216; // 16 Mb
		private const TraceOptions DefaultOptions = TraceOptions.DateTime;


		private static ILogger _instance;

		public static ILogger Instance 
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Logger();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Logs one error per level of the inner-exception chain, each prefixed with text; a null
		/// exception logs nothing.
		/// </summary>
		public void LogException(string text, Exception ex = null)
		{
			while (ex != null)
			{
				System.Diagnostics.Trace.TraceError(text + ": " + ex.Message + "\r\n" + ex.StackTrace);
				ex = ex.InnerException;
			}
		}

		public void LogInfo(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				System.Diagnostics.Trace.TraceInformation(text);
			}
		}

		public void Setup(string logFileName)
        {
			var listaners = System.Diagnostics.Trace.Listeners;
			// Setup does nothing if the listener named "Default" has been removed.
			if (listaners["Default"] == null)
            {
				return;
            }

			if (string.IsNullOrWhiteSpace(logFileName))
            {
				return;
            }

			if (!File.Exists(logFileName))
            {
				// Disposing the new file's stream releases its handle before the listener opens
				// the file.
				File.Create(logFileName).Dispose();
            }

			listaners.Add(new LogTraceListener(logFileName, ListenerName, DefaultOptions, MaxLogSize));
            // Entries are flushed as each is written, not buffered.
            System.Diagnostics.Trace.AutoFlush = true;

			var assemblyName = Assembly.GetEntryAssembly().GetName();

			System.Diagnostics.Trace.TraceInformation("Starting {0} {1}", assemblyName.Name, assemblyName.Version);
		}

    }
}
