using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using AppKit;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.Services;
using Foundation;
using Xunit;

namespace DCDesktop.Tests
{
	/// <summary>The settings page, opened from the top bar: its pages show the preferences, Save writes them to the settings file.</summary>
	public class SettingsTests
	{
		static object Outlet (object owner, string name) =>
			owner.GetType ().GetProperty (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (owner);

		static void Click (NSView view) => MainThread.Invoke (() => {
			if (view is TopPanelButtonControl top)
				top.MouseEntered (new NSEvent (NSEventType.LeftMouseDown, default, 1));
			if (view is NSButton button)
				button.PerformClick (null);
			else
				view.MouseUp (new NSEvent (NSEventType.LeftMouseUp, default, 1));
		});

		static void Run (Action<MainViewController, Func<SettingsViewController>> steps)
		{
			var home = Path.Combine (Path.GetTempPath (), "dcdesktop-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (Path.Combine (home, "Documents"));
			Environment.SetEnvironmentVariable ("HOME", home);
			var before = NSApplication.SharedApplication.KeyWindow;
			var thread = new Thread (() => typeof (AppDelegate).Assembly.EntryPoint.Invoke (null, new object [] { new string [0] }));
			thread.Start ();
			NSWindow window;
			var waited = 0;
			while (((window = NSApplication.SharedApplication.KeyWindow) == before || window == null || !MainThread.IsRunning) && waited++ < 200)
				Thread.Sleep (50);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var swap = main.ChildViewControllers.OfType<ViewSwapController> ().Single ();
			steps (main, () => {
				// The settings button shows no text: it is found by its outlet.
				Click ((NSView)Outlet (main, "_settingsButton"));
				return Assert.IsType<SettingsViewController> (swap.CurrentViewController);
			});
			Assert.IsType<LabelDesignViewController> (swap.CurrentViewController);
			MainThread.Invoke (() => window.PerformClose (null));
			Assert.True (thread.Join (5000));
		}

		static ToggleSwitch ShowRulers (SettingsViewController settings)
		{
			Click ((NSView)Outlet (settings, "RulersAndGuidesButton"));
			var page = Assert.IsType<RulerSettingsViewController> (settings.ChildViewControllers.OfType<ViewSwapController> ().Single ().CurrentViewController);
			return (ToggleSwitch)Outlet (page, "_showRulersToggleSwitch");
		}

		static JsonElement SavedShowRulers () =>
			JsonDocument.Parse (File.ReadAllText (DesktopPreferenceService.SettingsFile)).RootElement.GetProperty ("ShowRulers");

		[Fact]
		public void ASettingChangedAndSavedIsKeptInTheSettingsFileAndCancelDropsAChange ()
		{
			var prefs = ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService> ();
			Run ((main, openSettings) => {
				var settings = openSettings ();
				var toggle = ShowRulers (settings);
				var shown = prefs.ShowRulers;
				Assert.Equal (shown, toggle.Checked);

				Click (toggle);
				Click ((NSView)Outlet (settings, "DoneButton"));
				Assert.Equal (shown, prefs.ShowRulers);

				settings = openSettings ();
				toggle = ShowRulers (settings);
				Assert.Equal (shown, toggle.Checked);
				Click (toggle);
				Click ((NSView)Outlet (settings, "SaveButton"));
				Assert.Equal (!shown, prefs.ShowRulers);
				Assert.Equal (!shown, SavedShowRulers ().GetBoolean ());
			});
		}

		[Fact]
		public void RestoreFactorySettingsPutsBackTheDefaults ()
		{
			var prefs = ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService> ();
			Run ((main, openSettings) => {
				var settings = openSettings ();
				var toggle = ShowRulers (settings);
				if (toggle.Checked)
					Click (toggle);
				Click ((NSView)Outlet (settings, "SaveButton"));
				Assert.False (prefs.ShowRulers);

				settings = openSettings ();
				Click ((NSView)Outlet (settings, "RestoreFactoryButton"));
				var page = Assert.IsType<RestoreFactorySettingsViewController> (settings.ChildViewControllers.OfType<ViewSwapController> ().Single ().CurrentViewController);
				Click ((NSView)Outlet (page, "_restoreButton"));
				Assert.True (prefs.ShowRulers);
				Assert.Equal (JsonValueKind.Null, SavedShowRulers ().ValueKind);
				Assert.True (ShowRulers (settings).Checked);
				Click ((NSView)Outlet (settings, "DoneButton"));
			});
		}
	}
}
