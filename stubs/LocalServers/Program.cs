// Starts the replacements of the outside servers (see LocalServers.cs) and prints the settings that point the desktop
// app at them, until Enter or Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace LocalServers
{
	static class Program
	{
		/// <summary>Options: --port N (else a free port), --contacts FILE and --updates FOLDER (else the Data folder's).</summary>
		static void Main (string [] args)
		{
			int port = 0;
			string data = Path.Combine (AppContext.BaseDirectory, "Data"), contacts = Path.Combine (data, "contacts.json"), updates = Path.Combine (data, "updates");
			for (var i = 0; i + 1 < args.Length; i += 2) {
				if (args [i] == "--port")
					port = int.Parse (args [i + 1]);
				else if (args [i] == "--contacts")
					contacts = Path.GetFullPath (args [i + 1]);
				else if (args [i] == "--updates")
					updates = Path.GetFullPath (args [i + 1]);
			}
			using var servers = Servers.Start (contacts, updates, port);
			foreach (var setting in servers.Settings)
				Console.WriteLine ($"export {setting.Key}={setting.Value}");
			Console.WriteLine ("Serving on " + servers.Url + "; Enter or Ctrl+C stops.");
			var stop = new ManualResetEventSlim ();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set (); };
			new Thread (() => { if (Console.ReadLine () != null) stop.Set (); }) { IsBackground = true }.Start ();
			stop.Wait ();
		}
	}
}
