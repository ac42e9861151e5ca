using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using AppKit;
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
	/// <summary>The update check at start, against an update service started here on 127.0.0.1.</summary>
	public class UpdateTests
	{
		[Fact]
		public void TheUpdateCheckShowsTheAvailableUpdateItsDetailsAndDownloadsItsFile ()
		{
			var probe = new TcpListener (IPAddress.Loopback, 0);
			probe.Start ();
			var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
			probe.Stop ();
			var file = new byte [200000];
			new Random (1).NextBytes (file);
			var list = Encoding.UTF8.GetBytes ("[{\"UpdateName\":\"Update 9.9\",\"ProductName\":\"the app\",\"Message\":\"Fixes.\",\"DownloadUrl\":\"" + url + "files/update-9.9.pkg\"}]");
			var server = new HttpListener ();
			server.Prefixes.Add (url);
			server.Start ();
			new Thread (() => {
				while (server.IsListening) {
					HttpListenerContext context;
					try { context = server.GetContext (); } catch (HttpListenerException) { return; }
					var body = context.Request.Url.AbsolutePath == "/updates" ? list : file;
					context.Response.ContentLength64 = body.Length;
					// The file comes in four parts, so its download shows progress.
					for (var part = 0; part < 4; part++) {
						context.Response.OutputStream.Write (body, part * body.Length / 4, (part + 1) * body.Length / 4 - part * body.Length / 4);
						context.Response.OutputStream.Flush ();
						Thread.Sleep (body == list ? 0 : 150);
					}
					context.Response.Close ();
				}
			}) { IsBackground = true }.Start ();
			var home = NewHome ();
			Environment.SetEnvironmentVariable (UpdateChecker.UrlVariable, url + "updates");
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
				server.Stop ();
			}
		}
	}
}
