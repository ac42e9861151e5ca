using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.MenuItems;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs.PrinterStatus;
using DYMO.DCDesktop.Mac.Storyboards.Dialogs;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Public.Interfaces;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The printer picker and the printer status dialog, in the app started through its Main.</summary>
	public class PrinterStatusTests
	{
		static T Find<T> (NSViewController controller) where T : NSViewController =>
			controller as T ?? controller.ChildViewControllers.Select (Find<T>).FirstOrDefault (c => c != null)
				?? ((controller as ViewSwapController)?.CurrentViewController is NSViewController current ? Find<T> (current) : null);

		static void Click (NSMenuItem item) => ((BaseSelectableMenuItemView)item.View).MouseUp (new NSEvent (NSEventType.LeftMouseUp, default, 1));

		[Fact]
		public void TheStatusOfAPrinterThatReportsItsRollShowsTheRollInIt ()
		{
			var thread = Start (out var window);
			var workspace = Find<WorkspaceConfigurationController> (window.ContentViewController);
			var picker = Outlet<BasePopUpButton> (workspace, "_printerSelectionButton");

			MainThread.Invoke (() => Click (picker.PopUpMenu.Items.OfType<PrinterMenuItem> ().Single (i => i.Title == "DYMO LabelWriter 550")));
			MainThread.Invoke (() => Click (picker.PopUpMenu.Items.OfType<PrinterStatusMenuItem> ().Single ()));
			var status = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as PrinterStatusController);
			Assert.NotNull (status);
			Assert.Equal ("DYMO LabelWriter 550", status.ViewModel.Printer.Name);
			var roll = WaitFor (() => Find<RollDetectionStatusController> (status));
			Assert.NotNull (roll);
			Assert.Equal ("#30251 | 1-1/8 in x 3-1/2 in (28 mm x 89 mm)", Outlet<NSTextField> (roll, "_skuTextField").StringValue);
			Assert.Equal ("Address", Outlet<NSTextField> (roll, "_longNameTextField").StringValue);
			MainThread.Invoke (() => Outlet<NSButton> (status, "_xButton").PerformClick (null));

			// Opened with no roll in, the status shows the roll inserted afterwards.
			var printer = Printer ("DYMO LabelWriter 550");
			try {
				printer.InsertRoll (null, 0);
				status = OpenStatus (window, "DYMO LabelWriter 550");
				var sku = Outlet<NSTextField> (WaitFor (() => Find<RollDetectionStatusController> (status)), "_skuTextField");
				printer.InsertRoll ("Address30251", 350);
				Assert.Equal ("#30251 | 1-1/8 in x 3-1/2 in (28 mm x 89 mm)", WaitFor (() => sku.StringValue is { Length: > 0 } v ? v : null));
			} finally {
				printer.InsertRoll ("Address30251", 350);
			}

			Quit (thread, window);
		}

		/// <summary>The user chooses the printer in the design page's printer picker and then Printer status in its menu.</summary>
		static PrinterStatusController OpenStatus (NSWindow window, string printer)
		{
			var picker = Outlet<BasePopUpButton> (Find<WorkspaceConfigurationController> (window.ContentViewController), "_printerSelectionButton");
			MainThread.Invoke (() => Click (picker.PopUpMenu.Items.OfType<PrinterMenuItem> ().Single (i => i.Title == printer)));
			MainThread.Invoke (() => Click (picker.PopUpMenu.Items.OfType<PrinterStatusMenuItem> ().Single ()));
			var status = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as PrinterStatusController);
			Assert.Equal (printer, status.ViewModel.Printer.Name);
			return status;
		}

		static StandInPrinter Printer (string name) => (StandInPrinter)PrinterList.Find (name);

		[Fact]
		public void TheWirelessLabelWritersStatusSetsItsModesAndConfigureNetworkSendsTypedLANSettingsToIt ()
		{
			var thread = Start (out var window);
			var status = OpenStatus (window, "DYMO LabelWriter Wireless");
			var lww = WaitFor (() => Find<LWWStatusController> (status));
			var client = Outlet<ToggleSwitch> (lww, "_clientToggleSwitch");
			Assert.NotNull (WaitFor (() => client.Checked ? client : null));
			DesktopApp.Click (Outlet<ToggleSwitch> (lww, "_apToggleSwitch"));
			Assert.True (Printer ("DYMO LabelWriter Wireless").AccessPointMode);

			var configure = Outlet<NSButton> (status, "_configureNetworkBtn");
			Assert.False (configure.Hidden);
			DesktopApp.Click (configure);
			var lan = WaitFor (() => Find<LANConfigurationController> (status));
			Assert.Equal ("192.168.1.40", Outlet<NSTextField> (lan, "_ipAddressTextField").StringValue);
			MainThread.Invoke (() => Outlet<NSTextField> (lan, "_ipAddressTextField").TypeText ("192.168.1.77"));
			DesktopApp.Click (Outlet<DYMOButton> (lan, "_saveButton"));
			Assert.Equal ("192.168.1.77", Printer ("DYMO LabelWriter Wireless").Lan.IPv4Address.ToString ());
			Assert.NotNull (WaitFor (() => Find<LANConfigurationController> (status) == null ? status : null));
			MainThread.Invoke (() => Outlet<NSButton> (status, "_xButton").PerformClick (null));

			Quit (thread, window);
		}

		[Fact]
		public void TheTwinTurbosStatusPrintsOnBothRollsWhenSwitchedOn ()
		{
			var thread = Start (out var window);
			var status = OpenStatus (window, "DYMO LabelWriter 450 Twin Turbo");
			var twin = WaitFor (() => Find<TwinTurboStatusController> (status));
			DesktopApp.Click (Outlet<ToggleSwitch> (twin, "_bothRollsToggleSwitch"));
			Assert.Contains ("DYMO LabelWriter 450 Twin Turbo", status.ViewModel.DesktopPreferenceService.BothRollPrinters);
			MainThread.Invoke (() => Outlet<NSButton> (status, "_xButton").PerformClick (null));

			Quit (thread, window);
		}

		[Fact]
		public void TheLabelMakersStatusShowsItsBatteryAndSetsItsBluetoothDiscoveryAndCutter ()
		{
			var thread = Start (out var window);
			// A full battery shows the full battery image in the picker.
			var picker = Outlet<BasePopUpButton> (Find<WorkspaceConfigurationController> (window.ContentViewController), "_printerSelectionButton");
			try {
				Printer ("DYMO MobileLabeler").BatteryLevel = 100;
				MainThread.Invoke (() => Click (picker.PopUpMenu.Items.OfType<PrinterMenuItem> ().Single (i => i.Title == "DYMO MobileLabeler")));
				Assert.Equal ("battery-9-14", Outlet<NSImageView> (picker, "_batteryImageview").Image.Name);
			} finally {
				Printer ("DYMO MobileLabeler").BatteryLevel = 80;
			}
			var status = OpenStatus (window, "DYMO MobileLabeler");
			Assert.Equal ("Battery: 80%", Outlet<NSTextField> (status, "_batteryLevelLabel").StringValue);
			var ml = WaitFor (() => Find<MLStatusController> (status));
			Assert.Equal (NSCellStateValue.On, Outlet<NSButton> (ml, "_limitedDiscRadBtn").State);
			DesktopApp.Click (Outlet<NSButton> (ml, "_noDiscRadBtn"));
			Assert.Equal (EBluetoothDiscovery.Off, Printer ("DYMO MobileLabeler").BluetoothDiscovery);
			Assert.Equal (NSCellStateValue.Off, Outlet<NSButton> (ml, "_limitedDiscRadBtn").State);
			DesktopApp.Click (Outlet<NSButton> (ml, "_exposeCutterRadBtn"));
			Assert.True (Printer ("DYMO MobileLabeler").CutterExposed);
			Assert.Equal (NSCellStateValue.Off, Outlet<NSButton> (ml, "_hideCutterRadBtn").State);
			DesktopApp.Click (Outlet<NSButton> (ml, "_hideCutterRadBtn"));
			Assert.False (Printer ("DYMO MobileLabeler").CutterExposed);
			MainThread.Invoke (() => Outlet<NSButton> (status, "_xButton").PerformClick (null));

			Quit (thread, window);
		}

		[Fact]
		public void TheStatusOfAPrinterInErrorShowsTheErrorAndUserGuideOpensItsGuide ()
		{
			Environment.SetEnvironmentVariable (PrinterStatusViewModel.UserGuideVariable, "http://127.0.0.1:1/guides/{0}.pdf");
			var thread = Start (out var window);
			var status = OpenStatus (window, "DYMO LabelWriter 450 Turbo");
			Assert.Equal ("Paper jam: open the cover and clear the labels.", Outlet<NSTextField> (status, "_errorLabel").StringValue);
			Assert.False (Outlet<NSView> (status, "_generalErrorView").Hidden);
			var output = Console.Out;
			var console = new StringWriter ();
			Console.SetOut (console);
			try {
				DesktopApp.Click (Outlet<NSButton> (status, "_userGuideButton"));
			} finally {
				Console.SetOut (output);
				Environment.SetEnvironmentVariable (PrinterStatusViewModel.UserGuideVariable, null);
			}
			Assert.Contains ("Opened URL: http://127.0.0.1:1/guides/DYMO%20LabelWriter%20450%20Turbo.pdf", console.ToString ());
			MainThread.Invoke (() => Outlet<NSButton> (status, "_xButton").PerformClick (null));

			Quit (thread, window);
		}

		/// <summary>The user chooses Add network printer in the design page's printer picker, picks a printer found,
		/// may type a name for it and clicks Next; when the dialog tells the result, Finish closes it.</summary>
		static string AddNetworkPrinter (BasePopUpButton picker, int index, string expected, string name)
		{
			MainThread.Invoke (() => Click (picker.PopUpMenu.Items.OfType<AddNetworkPrinterMenuItem> ().Single ()));
			var dialog = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as AddNetworkPrinterController);
			var noPrinters = Outlet<NSTextField> (dialog, "_scanningTextField");
			Assert.NotNull (WaitFor (() => noPrinters.Hidden ? noPrinters : null));
			var list = Outlet<NSCollectionView> (dialog, "_printersCollectionView");
			string found = null;
			MainThread.Invoke (() => found = ((NetworkPrinterCollectionViewItem)list.ItemAtIndex (index)).Printer.DisplayName);
			Assert.Equal (expected, found);
			MainThread.Invoke (() => list.UserSelect (NSIndexPath.Create (0, index)));
			if (name != null)
				MainThread.Invoke (() => Outlet<NSTextField> (dialog, "_printerNameTextField").TypeText (name));
			DesktopApp.Click (Outlet<DYMOButton> (dialog, "_nextButton"));
			var finish = Outlet<DYMOButton> (dialog, "_finishedButton");
			for (var waited = 0; finish.Hidden && waited < 300; waited++)
				Thread.Sleep (50);
			var result = Outlet<NSTextField> (dialog, "_instructionsTextField").StringValue;
			DesktopApp.Click (finish);
			return result;
		}

		[Fact]
		public void AddNetworkPrinterInstallsTheChosenPrinterFoundOnTheNetworkAndReportsAModelWithNoDriver ()
		{
			var root = AppContext.BaseDirectory;
			while (!File.Exists (Path.Combine (root, "DYMO.sln")))
				root = Path.GetDirectoryName (root);
			Environment.SetEnvironmentVariable ("DYMO_MAKEQUEUES_PATH", Path.Combine (root, "stubs", "makequeues", "makequeues"));
			var thread = Start (out var window);
			var picker = Outlet<BasePopUpButton> (Find<WorkspaceConfigurationController> (window.ContentViewController), "_printerSelectionButton");

			Assert.Equal ("The printer could not be added.", AddNetworkPrinter (picker, 1, "DYMO LabelWriter 4XL", null));
			Assert.Empty (NSPrinter.PrinterNames);
			Assert.Equal ("DYMO LabelWriter 5XL was added.", AddNetworkPrinter (picker, 0, "DYMO LabelWriter 5XL", "Office 5XL"));
			Assert.Equal (new [] { "Office 5XL" }, NSPrinter.PrinterNames);
			Assert.NotNull (WaitFor (() => picker.PopUpMenu.Items.OfType<PrinterMenuItem> ().FirstOrDefault (i => i.Title == "Office 5XL")));
			Environment.SetEnvironmentVariable ("DYMO_MAKEQUEUES_PATH", null);

			Quit (thread, window);
		}

		[Fact]
		public void ARollInsertedInTheChosenPrinterIsDetectedAndBecomesTheLabelsPaper ()
		{
			var thread = Start (out var window);
			var picker = Outlet<BasePopUpButton> (Find<WorkspaceConfigurationController> (window.ContentViewController), "_printerSelectionButton");
			MainThread.Invoke (() => Click (picker.PopUpMenu.Items.OfType<PrinterMenuItem> ().Single (i => i.Title == "DYMO LabelWriter 550")));
			var printer = Printer ("DYMO LabelWriter 550");
			var labels = ServiceLocator.Instance.CreateTypeFromInterface<ILabelService> ();
			Func<LabelDetectedController> detected = () => WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as LabelDetectedController);
			Action close = () => MainThread.Invoke (() => ServiceLocator.Instance.CreateTypeFromInterface<IDesktopUserInteractionService> ().CloseActiveWindow ());

			printer.InsertRoll ("Address1982991", 300);
			var dialog = detected ();
			Assert.Equal ("1982991", Outlet<NSTextField> (dialog, "_detailsTextField").StringValue);
			Assert.Same (printer.PrinterCommunication, Outlet<RollStatusControl> (dialog, "_rollStatusControl").RollStatus);
			Assert.Equal ("Address1982991", labels.CurrentLabel.LabelInfo.Name);
			close ();
			// A roll the paper catalog lacks.
			printer.InsertRoll ("Unknown99999", 10);
			Assert.NotNull (WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as UnknownLabelDetectedController));
			Assert.Equal ("Address1982991", labels.CurrentLabel.LabelInfo.Name);
			close ();
			printer.InsertRoll ("Address30251", 350);
			Assert.NotNull (detected ());
			close ();

			Quit (thread, window);
		}
	}
}
