using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using DYMO.CrossPlatform.Common.ServiceLocator;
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

			Quit (thread, window);
		}

		[Fact]
		public void TheAddNetworkPrinterDialogSearchesTheNetworkAndCancelCloses ()
		{
			var thread = Start (out var window);

			MainThread.Invoke (() => ServiceLocator.Instance.CreateTypeFromInterface<IDesktopUserInteractionService> ().ShowDialogWindow (new AddNetworkPrinterViewModel ()));
			var dialog = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as AddNetworkPrinterController);
			Assert.NotNull (dialog);
			// This machine has no printer on the network: the dialog says so and Next has nothing to install.
			Assert.False (Outlet<NSTextField> (dialog, "_scanningTextField").Hidden);
			Assert.False (dialog.ViewModel.NextCommand.CanExecute (null));
			MainThread.Invoke (() => Outlet<DYMOButton> (dialog, "_cancelButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => NSApplication.SharedApplication.KeyWindow == window ? window : null));

			Quit (thread, window);
		}
	
		[Fact]
		public void TheLabelDetectedDialogShowsThePaperInThePrinter ()
		{
			var thread = Start (out var window);
			var rollStatus = (IRollStatus)DYMO.LabelAPI.Printers.PrinterList.Find ("DYMO LabelWriter 550").PrinterCommunication;

			MainThread.Invoke (() => ServiceLocator.Instance.CreateTypeFromInterface<IDesktopUserInteractionService> ().ShowDialogWindow (new LabelDetectedViewModel (rollStatus.CurrentConsumable, (IPrinterCommunication)rollStatus)));
			var dialog = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as LabelDetectedController);
			Assert.NotNull (dialog);
			Assert.Equal ("Address", Outlet<NSTextField> (dialog, "_nameTextField").StringValue);
			Assert.Equal ("30251", Outlet<NSTextField> (dialog, "_detailsTextField").StringValue);
			Assert.Same (rollStatus, Outlet<RollStatusControl> (dialog, "_rollStatusControl").RollStatus);
			MainThread.Invoke (() => dialog.ViewModel.UserInteractionService.CloseActiveWindow ());

			Quit (thread, window);
		}
	}
}
