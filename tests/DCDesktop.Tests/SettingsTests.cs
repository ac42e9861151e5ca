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
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The settings page, opened from the top bar: its pages show the preferences, Save writes them to the settings file.</summary>
	public class SettingsTests
	{
		static void Run (Action<MainViewController, Func<SettingsViewController>> steps)
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var swap = main.ChildViewControllers.OfType<ViewSwapController> ().Single ();
			steps (main, () => {
				// The settings button shows no text: it is found by its outlet.
				Click (Outlet<NSView> (main, "_settingsButton"));
				return Assert.IsType<SettingsViewController> (swap.CurrentViewController);
			});
			Assert.IsType<LabelDesignViewController> (swap.CurrentViewController);
			MainThread.Invoke (() => window.PerformClose (null));
			Assert.True (thread.Join (5000));
		}

		static ToggleSwitch ShowRulers (SettingsViewController settings)
		{
			Click (Outlet<NSView> (settings, "RulersAndGuidesButton"));
			var page = Assert.IsType<RulerSettingsViewController> (ShownPage (settings));
			return Outlet<ToggleSwitch> (page, "_showRulersToggleSwitch");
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
				Click (Outlet<NSView> (settings, "DoneButton"));
				Assert.Equal (shown, prefs.ShowRulers);

				settings = openSettings ();
				toggle = ShowRulers (settings);
				Assert.Equal (shown, toggle.Checked);
				Click (toggle);
				Click (Outlet<NSView> (settings, "SaveButton"));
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
				Click (Outlet<NSView> (settings, "SaveButton"));
				Assert.False (prefs.ShowRulers);

				settings = openSettings ();
				Click (Outlet<NSView> (settings, "RestoreFactoryButton"));
				var page = Assert.IsType<RestoreFactorySettingsViewController> (ShownPage (settings));
				Click (Outlet<NSView> (page, "_restoreButton"));
				Assert.True (prefs.ShowRulers);
				Assert.Equal (JsonValueKind.Null, SavedShowRulers ().ValueKind);
				Assert.True (ShowRulers (settings).Checked);
				Click (Outlet<NSView> (settings, "DoneButton"));
			});
		}
	}
}
