using System;
using System.IO;
using System.Linq;
using AppKit;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.MenuItems;
using DYMO.DCDesktop.Mac.Storyboards.Dialogs;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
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

			Quit (thread, window);
		}
	}
}
