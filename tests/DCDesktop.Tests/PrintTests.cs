using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AppKit;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Mac.ViewControllers.ImportDataViewControllers;
using DYMO.DCDesktop.Misc;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI.Printers;
using Foundation;
using SkiaSharp;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The print settings dialog, opened from the design page's print button, and what its settings make the
	/// printer stand-in write.</summary>
	public class PrintTests
	{
		/// <summary>Points the printer stand-in at a new folder.</summary>
		static string NewOutput ()
		{
			var output = Path.Combine (Path.GetTempPath (), "dcdesktop-print-" + Guid.NewGuid ().ToString ("N"));
			Environment.SetEnvironmentVariable (PrinterList.OutputVariable, output);
			return output;
		}

		static string [] WaitForPngs (string output, int count) =>
			WaitFor (() => Directory.Exists (output) && Directory.GetFiles (output, "*.png").Length == count ? Directory.GetFiles (output, "*.png").OrderBy (f => f).ToArray () : null);

		static PrintSettingsRegionController OpenPrintSettings (LabelDesignViewController page)
		{
			MainThread.Invoke (() => Outlet<PrintButton> (page, "_printButton").PrintSettingsButton.PerformClick (null));
			var settings = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as PrintSettingsRegionController);
			Assert.NotNull (settings);
			return settings;
		}

		[Fact]
		public void MirrorAndQualityReachThePrinter ()
		{
			var plainOutput = NewOutput ();
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			AddObject (page, EditPropertiesLoc.ObjectText);
			MainThread.Invoke (() => Outlet<PrintButton> (page, "_printButton").DirectPrintButton.PerformClick (null));
			var plain = WaitForPngs (plainOutput, 1);

			var mirroredOutput = NewOutput ();
			var settings = OpenPrintSettings (page);
			Click (Outlet<ToggleSwitch> (settings, "_mirrorToggle"));
			var quality = Outlet<PrintQualityComboBox> (settings, "_qualityCombo");
			Assert.True (Outlet<LabelViewerControl> (settings, "_labelViewer").IsMirrored);
			Choose (quality.PopUpMenu.Items.Single (i => (EDesktopPrintQuality)quality.PayloadDictionary [i].MenuItemData == EDesktopPrintQuality.TEXT));
			var console = Console.Out;
			var jobLines = new StringWriter ();
			Console.SetOut (jobLines);
			try {
				MainThread.Invoke (() => Outlet<DYMOButton> (settings, "_printButton").PerformClick (null));
				var mirrored = WaitForPngs (mirroredOutput, 1);
				Assert.NotNull (WaitFor (() => jobLines.ToString ().Contains ("Printed job") ? jobLines : null));
			} finally {
				Console.SetOut (console);
			}
			Assert.Contains ("mirrored, print quality Text", jobLines.ToString ());

			// The mirrored label is the plain one flipped left to right (but for the edges' smoothing).
			using (var a = SKBitmap.Decode (plain [0]))
			using (var b = SKBitmap.Decode (Directory.GetFiles (mirroredOutput, "*.png").Single ())) {
				Assert.Equal (a.Width, b.Width);
				int ink = 0, differ = 0;
				for (var y = 0; y < a.Height; y++)
					for (var x = 0; x < a.Width; x++) {
						bool inked = a.GetPixel (x, y).Red < 128, mirrored = b.GetPixel (a.Width - 1 - x, y).Red < 128;
						ink += inked ? 1 : 0;
						differ += inked != mirrored ? 1 : 0;
					}
				Assert.True (ink > 1000 && differ < ink / 20, $"{differ} of {ink} inked pixels differ");
			}

			Quit (thread, window);
		}

		/// <summary>Imports a CSV file of three rows through the import page and the data selection dialog.</summary>
		static void ImportThreeRows (MainViewController main)
		{
			var csv = Path.Combine (Environment.GetEnvironmentVariable ("HOME"), "rows.csv");
			File.WriteAllText (csv, "Name\r\nAnn\r\nBob\r\nCy\r\n");
			Environment.SetEnvironmentVariable ("DYMO_OPEN_PANEL_PATH", csv);
			Click (TopBarButton (main, "Import data"));
			MainThread.Invoke (() => Outlet<DYMOListButton> (ShownPage (main), "_browseFileButton").PerformClick (null));
			var selection = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as DataSelectionViewController);
			MainThread.Invoke (() => Outlet<DYMOCheckBox> (selection, "_selectAllCheckBox").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
			MainThread.Invoke (() => Outlet<DYMOButton> (selection, "_importButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => ShownPage (main) as LabelDesignViewController));
		}

		[Fact]
		public void ThePrintButtonCountsTheLabelsOfTheImportedRowsAndCurrentPrintsTheCounterLabel ()
		{
			var output = NewOutput ();
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			var printButton = Outlet<PrintButton> ((LabelDesignViewController)ShownPage (main), "_printButton");
			Assert.Equal ("1", printButton.NumLabelText);
			ImportThreeRows (main);
			var page = (LabelDesignViewController)ShownPage (main);
			Assert.Equal ("3", printButton.NumLabelText);

			// The counter at 2 / 3: Current prints that label alone.
			var counter = page.ChildViewControllers.OfType<LabelCounterViewController> ().Single ();
			MainThread.Invoke (() => Outlet<NSButton> (counter, "_nextLabelButton").PerformClick (null));
			var settings = OpenPrintSettings (page);
			MainThread.Invoke (() => Outlet<NSButton> (settings, "_currentRangeRadio").PerformClick (null));
			Assert.Equal (new [] { 1 }, settings.ViewModel.LabelsToPrint);
			MainThread.Invoke (() => Outlet<DYMOButton> (settings, "_printButton").PerformClick (null));
			Assert.NotNull (WaitForPngs (output, 1));

			Quit (thread, window);
			Assert.Single (Directory.GetFiles (output, "*.png"));
			// The data service outlives the app in this test process.
			ServiceLocator.Instance.CreateServiceFromInterface<DYMO.CrossPlatform.Services.Interfaces.IDataService> ().Value.CurrentDataTable = null;
		}

		[Fact]
		public void ThePrinterSettingsSavedAreTheStartingValues ()
		{
			var output = NewOutput ();
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			Click (Outlet<NSView> (main, "_settingsButton"));
			var settingsPage = (SettingsViewController)ShownPage (main);
			Click (Outlet<NSView> (settingsPage, "PrinterSettingsButton"));
			var printerPage = ShownPage (settingsPage);
			var increment = (NSButton)typeof (BaseNumericUpDown<int>).GetField ("_incrementButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (Outlet<IntegerUpDown> (printerPage, "_copiesUpDown"));
			MainThread.Invoke (() => increment.PerformClick (null));
			Click (Outlet<ToggleSwitch> (printerPage, "_mirrorToggleSwitch"));
			Click (Outlet<NSView> (settingsPage, "SaveButton"));

			var settings = OpenPrintSettings ((LabelDesignViewController)ShownPage (main));
			Assert.Equal (2, Outlet<IntegerUpDown> (settings, "_copiesStepper").Value);
			Assert.True (Outlet<ToggleSwitch> (settings, "_mirrorToggle").Checked);

			MainThread.Invoke (() => Outlet<DYMOButton> (settings, "_cancelButton").PerformClick (null));
			// The print button prints with them too.
			var printButton = Outlet<PrintButton> (ShownPage (main), "_printButton");
			Assert.Equal ("2", printButton.NumLabelText);
			MainThread.Invoke (() => printButton.DirectPrintButton.PerformClick (null));
			Assert.NotNull (WaitForPngs (output, 2));
			Quit (thread, window);
			// The preference service outlives the app in this test process.
			ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService> ().RestoreFactorySettings ();
		}

		[Fact]
		public void CopiesTypedOutsideTheLimitsAreHeldToThem ()
		{
			var thread = Start (out var window);
			var settings = OpenPrintSettings ((LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController));
			var copies = Outlet<IntegerUpDown> (settings, "_copiesStepper");
			var field = (NSTextField)typeof (BaseNumericUpDown<int>).GetField ("_inputField", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (copies);

			MainThread.Invoke (() => field.TypeText ("0"));
			Assert.Equal (1, settings.ViewModel.NumCopies);
			Assert.Equal ("1", field.StringValue);
			// The field's formatter refuses the key that would take the number over the limit, as the host does.
			MainThread.Invoke (() => field.TypeText ("250"));
			Assert.Equal ((25, "25"), (settings.ViewModel.NumCopies, field.StringValue));

			MainThread.Invoke (() => Outlet<DYMOButton> (settings, "_cancelButton").PerformClick (null));
			Quit (thread, window);
		}
	}
}
