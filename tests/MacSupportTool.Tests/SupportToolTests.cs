using System;
using System.IO;
using System.Linq;
using System.Threading;
using AppKit;
using Foundation;
using Ionic.Zip;
using Xunit;

namespace MacSupportTool.Tests
{
	/// <summary>The support tool started through its Main, as a user runs it, with HOME in a folder of the test's own.</summary>
	public class SupportToolTests
	{
		static Thread Start (out NSWindow window)
		{
			var thread = new Thread (() => typeof (ViewController).Assembly.EntryPoint.Invoke (null, new object [] { new string [0] }));
			thread.Start ();
			var waited = 0;
			// The run loop starts once the window is shown and the app has finished launching.
			while (!MainThread.IsRunning && waited++ < 200)
				Thread.Sleep (50);
			window = NSApplication.SharedApplication.KeyWindow;
			Assert.NotNull (window);
			return thread;
		}

		static string NewHome ()
		{
			var home = Path.Combine (Path.GetTempPath (), "supporttool-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (home);
			Environment.SetEnvironmentVariable ("HOME", home);
			return home;
		}

		[Fact]
		public void StartZipsTheLogFolderOntoTheDesktopThenClosesTheApp ()
		{
			NewHome ();
			var logs = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify), "Library", "DYMOConnect");
			Directory.CreateDirectory (logs);
			File.WriteAllText (Path.Combine (logs, "DYMOConnect.log"), "first log");
			File.WriteAllText (Path.Combine (logs, "Printing.log"), "second log");
			Directory.CreateDirectory (Environment.GetFolderPath (Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.DoNotVerify));

			var thread = Start (out var window);
			var subviews = window.ContentView.Subviews;
			var button = subviews.OfType<NSButton> ().Single ();
			var pathField = subviews.OfType<NSTextField> ().Single (f => f.Hidden);
			Assert.True (button.Enabled);
			Assert.Equal ("Start", button.Title);

			MainThread.Invoke (() => button.PerformClick (null));

			var zipPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.Desktop), "dymosupport.zip");
			using (var zip = ZipFile.Read (zipPath))
				Assert.Equal (new [] { "DYMOConnect.log", "Printing.log" }, zip.Entries.Select (e => e.FileName).OrderBy (n => n));
			Assert.Equal (zipPath, pathField.StringValue);
			Assert.False (pathField.Hidden);
			Assert.Equal ("Close", button.Title);

			MainThread.Invoke (() => button.PerformClick (null));
			Assert.True (thread.Join (5000));
			Assert.False (window.IsVisible);
		}

		[Fact]
		public void WithoutTheLogFolderStartStaysDisabled ()
		{
			NewHome ();
			var thread = Start (out var window);
			var button = window.ContentView.Subviews.OfType<NSButton> ().Single ();
			Assert.False (button.Enabled);
			MainThread.Invoke (() => button.PerformClick (null));
			Assert.Equal ("Start", button.Title);
			MainThread.Invoke (() => window.Close ());
			Assert.True (thread.Join (5000));
		}
	}
}
