using System;
using System.IO;
using LocalServers;

namespace DCDesktop.Tests
{
	/// <summary>The replacement servers (stubs/LocalServers) started once for the test process: the contacts of its data
	/// file, the address verification and the updates of a folder of the tests' own; the contacts and address settings
	/// point the app at them (the update check's only while a test sets it).</summary>
	static class TestServers
	{
		static readonly Lazy<Servers> _servers = new Lazy<Servers> (() => {
			var updates = Path.Combine (Path.GetTempPath (), "dcdesktop-updates-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (updates);
			var servers = Servers.Start (Path.Combine (Path.GetDirectoryName (typeof (Servers).Assembly.Location), "Data", "contacts.json"), updates);
			foreach (var setting in servers.Settings)
				if (setting.Key != "DYMO_UPDATE_CHECK_URL")
					Environment.SetEnvironmentVariable (setting.Key, setting.Value);
			UpdatesFolder = updates;
			return servers;
		});

		public static Servers Start () => _servers.Value;

		public static string UpdatesFolder { get; private set; }
	}
}
