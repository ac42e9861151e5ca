using System;
using System.IO;
using System.Linq;
using AppKit;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.MenuItems;
using DYMO.DCDesktop.Mac.Storyboards.Dialogs;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Mac.ViewControllers.ImportDataViewControllers;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI.Printers;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>Dialogs closed by the user in the app started through its Main.</summary>
	public class DialogCloseTests
	{
		static void Click (NSMenuItem item) => MainThread.Invoke (() => ((BaseSelectableMenuItemView)item.View).MouseUp (new NSEvent (NSEventType.LeftMouseUp, default, 1)));

		/// <summary>The label detected and unknown label dialogs close by their window's close button; the main window
		/// is no longer dimmed and the next dialog opens. The unknown label's support link opens the support page.</summary>
		[Fact]
		public void TheLabelDetectedDialogsCloseAndTheNextDialogOpens ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var page = (LabelDesignViewController)ShownPage (main);
			var picker = Outlet<BasePopUpButton> (page.ChildViewControllers.OfType<WorkspaceConfigurationController> ().Single (), "_printerSelectionButton");
			Click (picker.PopUpMenu.Items.OfType<PrinterMenuItem> ().Single (i => i.Title == "DYMO LabelWriter 550"));
			var printer = (StandInPrinter)PrinterList.Find ("DYMO LabelWriter 550");

			printer.InsertRoll ("Address30251", 350);
			var detected = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as LabelDetectedController);
			MainThread.Invoke (() => detected.View.Window.PerformClose (null));
			Assert.True (Outlet<NSBox> (main, "_lightbox").Hidden);

			printer.InsertRoll ("Unknown99999", 10);
			var unknown = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as UnknownLabelDetectedController);
			var console = Console.Out;
			var output = new StringWriter ();
			Environment.SetEnvironmentVariable (UnknownLabelDetectedViewModel.SupportUrlVariable, "https://support.example/labels");
			try {
				Console.SetOut (output);
				MainThread.Invoke (() => Outlet<NSTextField> (unknown, "_linkTextField").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
			} finally {
				Console.SetOut (console);
				Environment.SetEnvironmentVariable (UnknownLabelDetectedViewModel.SupportUrlVariable, null);
			}
			Assert.Contains ("Opened URL: https://support.example/labels", output.ToString ());
			MainThread.Invoke (() => unknown.View.Window.PerformClose (null));
			Assert.True (Outlet<NSBox> (main, "_lightbox").Hidden);

			Click (picker.PopUpMenu.Items.OfType<PrinterStatusMenuItem> ().Single ());
			var status = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as PrinterStatusController);
			Assert.NotNull (status);
			MainThread.Invoke (() => Outlet<NSButton> (status, "_xButton").PerformClick (null));
			// The 550 holds its first roll again for the tests after this one.
			printer.Roll = "Address30251";
			printer.LabelsRemaining = 350;

			Quit (thread, window);
		}

		/// <summary>A single click on a recent data file chooses it; Import then shows that file's rows.</summary>
		[Fact]
		public void ARecentDataFileClickedOnceImportsWithImport ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			ImportDataTests.ImportAllRows (main, "old.csv", "Name\nAnn\n");
			ImportDataTests.ImportAllRows (main, "cities.csv", "City\nRome\nOslo\n");

			DesktopApp.Click (TopBarButton (main, "Import data"));
			var import = Assert.IsType<ImportDataViewController> (ShownPage (main));
			var recent = Outlet<NSCollectionView> (import, "_recentFilesCollectionView");
			var old = (RecentDataFileCollectionViewItem)recent.ItemAtIndex (1);
			MainThread.Invoke (() => {
				recent.UserSelect (NSIndexPath.Create (0, 1));
				Outlet<NSBox> (old, "_Contentbox").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single (g => g.NumberOfClicksRequired == 1).Click (1);
			});
			MainThread.Invoke (() => Outlet<DYMOButton> (import, "_importButton").PerformClick (null));
			var selection = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as DataSelectionViewController);
			Assert.Equal (new [] { "Name" }, selection.ViewModel.DataTable.Columns);
			MainThread.Invoke (() => Outlet<DYMOButton> (selection, "_cancelButton").PerformClick (null));

			Quit (thread, window);
			ServiceLocator.Instance.CreateServiceFromInterface<IDataService> ().Value.CurrentDataTable = null;
		}
	}
}
