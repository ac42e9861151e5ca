using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using AppKit;
using DYMO.CrossPlatform.Common;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The update check at start, against the replacement update service serving an update of the test's own.</summary>
	public class UpdateTests
	{
		[Fact]
		public void TheUpdateCheckShowsTheAvailableUpdateItsDetailsAndDownloadsItsFile ()
		{
			var servers = TestServers.Start ();
			var file = new byte [200000];
			new Random (1).NextBytes (file);
			File.WriteAllBytes (Path.Combine (TestServers.UpdatesFolder, "update-9.9.pkg"), file);
			File.WriteAllText (Path.Combine (TestServers.UpdatesFolder, "updates.json"), "[{\"UpdateName\":\"Update 9.9\",\"ProductName\":\"the app\",\"Message\":\"Fixes.\",\"File\":\"update-9.9.pkg\"}]");
			var home = NewHome ();
			Environment.SetEnvironmentVariable (UpdateChecker.UrlVariable, servers.Settings [UpdateChecker.UrlVariable]);
			try {
				var thread = Launch ();

				var available = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as AvailableUpdatesViewController);
				Assert.NotNull (available);
				Assert.Equal ("Update 9.9", Outlet<NSTextField> (available, "_versionLabel").StringValue);
				MainThread.Invoke (() => Outlet<NSButton> (available, "_learnmoreButton").PerformClick (null));

				var details = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as UpdateDetailsViewController);
				Assert.NotNull (details);
				Assert.Equal ("Fixes.", Outlet<NSTextField> (details, "_messageLabel").StringValue);
				Assert.Equal ("A new version of the app is available.", Outlet<NSTextField> (details, "_newVersionLabel").StringValue);
				MainThread.Invoke (() => Outlet<DYMOButton> (details, "_downloadButton").PerformClick (null));

				var download = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as DownloadUpdateViewController);
				Assert.NotNull (download);
				var path = Path.Combine (home, "Downloads", "update-9.9.pkg");
				Assert.NotNull (WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController is DownloadUpdateViewController ? null : "closed"));
				Assert.Equal (100, download.ViewModel.DownloadProgress);
				Assert.Equal (file, File.ReadAllBytes (path));

				var window = NSApplication.SharedApplication.KeyWindow;
				Assert.IsType<MainViewController> (window.ContentViewController);
				MainThread.Invoke (() => window.PerformClose (null));
				Assert.True (thread.Join (5000));
			} finally {
				Environment.SetEnvironmentVariable (UpdateChecker.UrlVariable, null);
				File.Delete (Path.Combine (TestServers.UpdatesFolder, "updates.json"));
			}
		}

		/// <summary>An update whose file the service doesn't have (404): after Update the failed download closes the
		/// dialog, opens nothing as the installer and the app goes on.</summary>
		[Fact]
		public void AFailedDownloadStartsNothing ()
		{
			var servers = TestServers.Start ();
			File.WriteAllText (Path.Combine (TestServers.UpdatesFolder, "updates.json"), "[{\"UpdateName\":\"Update 9.8\",\"ProductName\":\"the app\",\"Message\":\"Fixes.\",\"File\":\"missing-9.8.pkg\"}]");
			NewHome ();
			Environment.SetEnvironmentVariable (UpdateChecker.UrlVariable, servers.Settings [UpdateChecker.UrlVariable]);
			var console = Console.Out;
			var output = new StringWriter ();
			try {
				Console.SetOut (output);
				var thread = Launch ();
				var available = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as AvailableUpdatesViewController);
				var window = NSApplication.SharedApplication.Windows.Last (w => w.ContentViewController is MainViewController);
				MainThread.Invoke (() => Outlet<DYMOButton> (available, "_updateButton").PerformClick (null));
				// The download fails (logged) or its file is opened; a failed one must open nothing.
				Assert.NotNull (WaitFor (() => output.ToString ().Contains ("missing-9.8.pkg") || File.Exists (DYMOLog.LogFile) && File.ReadAllText (DYMOLog.LogFile).Contains ("(404) Not Found") ? "done" : null));
				Assert.NotNull (WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as MainViewController));
				Assert.DoesNotContain ("missing-9.8.pkg", output.ToString ());
				Assert.True (thread.IsAlive);
				Quit (thread, window);
			} finally {
				Console.SetOut (console);
				Environment.SetEnvironmentVariable (UpdateChecker.UrlVariable, null);
				File.Delete (Path.Combine (TestServers.UpdatesFolder, "updates.json"));
			}
		}
	}
}
