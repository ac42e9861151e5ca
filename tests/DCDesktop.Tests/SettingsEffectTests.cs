using System;
using System.Linq;
using System.Threading;
using AppKit;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.LabelEditControl;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>Settings changed on the settings page take effect on the design page after Save, and at the next start in the same home.</summary>
	public class SettingsEffectTests
	{
		/// <summary>Opens a settings page from the top bar, lets the steps change it, saves, and hands back the design page.</summary>
		static LabelDesignViewController ChangeAndSave<T> (NSWindow window, string category, Action<T> change) where T : NSViewController
		{
			var main = (MainViewController)window.ContentViewController;
			Click (Outlet<NSView> (main, "_settingsButton"));
			var settings = Assert.IsType<SettingsViewController> (ShownPage (main));
			Click (Outlet<NSView> (settings, category));
			change (Assert.IsType<T> (ShownPage (settings)));
			Click (Outlet<NSView> (settings, "SaveButton"));
			return Assert.IsType<LabelDesignViewController> (ShownPage (main));
		}

		static Ruler Ruler (LabelDesignViewController page) => Outlet<Ruler> (page, "_horizontalRuler");

		static LabelDesignViewController Page (NSWindow window) => (LabelDesignViewController)ShownPage (window.ContentViewController);

		/// <summary>Runs the steps, then starts the app again in the same home and runs the checks there.</summary>
		static void AndAgainAtTheNextStart (Action<NSWindow> steps, Action<NSWindow> check)
		{
			var prefs = ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService> ();
			try {
				var thread = Start (out var window);
				steps (window);
				Quit (thread, window);
				thread = Start (out window, false);
				check (window);
				Quit (thread, window);
			} finally {
				prefs.RestoreFactorySettings ();
			}
		}

		[Fact]
		public void RulersSwitchedOffAreHidden ()
		{
			AndAgainAtTheNextStart (window => {
				Assert.False (Ruler (Page (window)).Hidden);
				var page = ChangeAndSave<RulerSettingsViewController> (window, "RulersAndGuidesButton", rulers => Click (Outlet<ToggleSwitch> (rulers, "_showRulersToggleSwitch")));
				Assert.True (Ruler (page).Hidden);
				Assert.True (Outlet<Ruler> (page, "_verticalRuler").Hidden);
			}, window => Assert.True (Ruler (Page (window)).Hidden));
		}

		[Fact]
		public void TheUnitsChosenAreTheRulersUnits ()
		{
			AndAgainAtTheNextStart (window => {
				var page = ChangeAndSave<UnitOfMeasureSettingsViewController> (window, "UnitsOfMeasureButton", units => Click (Outlet<NSButton> (units, "_englishRadioButton")));
				Assert.Equal (EMeasurementType.Imperial, Ruler (page).Units);
				page = ChangeAndSave<UnitOfMeasureSettingsViewController> (window, "UnitsOfMeasureButton", units => Click (Outlet<NSButton> (units, "_metricRadioButton")));
				Assert.Equal (EMeasurementType.Metric, Ruler (page).Units);
			}, window => Assert.Equal (EMeasurementType.Metric, Ruler (Page (window)).Units));
		}

		[Fact]
		public void TheDisplaysResolutionScalesTheEditor ()
		{
			AndAgainAtTheNextStart (window => {
				var page = ChangeAndSave<DisplayViewController> (window, "DisplayButton", display => {
					var list = Outlet<ResolutionComboBox> (display, "_resolutionComboBox");
					Choose (list.PopUpMenu.Items [list.Items.IndexOf (144)]);
				});
				Assert.Equal (1.5f, Outlet<LabelEditControl> (page, "_labelEditControl").ScaleFactor);
				Assert.Equal (1.5f, Ruler (page).ScaleFactor);
			}, window => Assert.Equal (1.5f, Outlet<LabelEditControl> (Page (window), "_labelEditControl").ScaleFactor));
		}

		[Fact]
		public void DataAnalyticsIsSavedAndShown ()
		{
			var prefs = ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService> ();
			AndAgainAtTheNextStart (window => {
				ChangeAndSave<DataAnalyticsSettingsViewController> (window, "DataAnalyticsButton", analytics => {
					var toggle = Outlet<ToggleSwitch> (analytics, "_collectToggleSwitch");
					Assert.False (toggle.Checked);
					Click (toggle);
				});
				Assert.True (prefs.AnalyticsEnabled);
			}, window => ChangeAndSave<DataAnalyticsSettingsViewController> (window, "DataAnalyticsButton", analytics => Assert.True (Outlet<ToggleSwitch> (analytics, "_collectToggleSwitch").Checked)));
		}
	}
}
