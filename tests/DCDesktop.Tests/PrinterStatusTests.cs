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

namespace DCDesktop.Tests
{
	/// <summary>The printer picker and the printer status dialog, in the app started through its Main.</summary>
	public class PrinterStatusTests
	{
		static Thread Start (out NSWindow window)
		{
			var home = Path.Combine (Path.GetTempPath (), "dcdesktop-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (Path.Combine (home, "Documents"));
			Environment.SetEnvironmentVariable ("HOME", home);
			var before = NSApplication.SharedApplication.KeyWindow;
			var thread = new Thread (() => typeof (AppDelegate).Assembly.EntryPoint.Invoke (null, new object [] { new string [0] }));
			thread.Start ();
			var waited = 0;
			while (((window = NSApplication.SharedApplication.KeyWindow) == before || window == null) && waited++ < 200)
				Thread.Sleep (50);
			Assert.NotNull (window);
			return thread;
		}

		static T WaitFor<T> (Func<T> find) where T : class
		{
			T found;
			var waited = 0;
			while ((found = find ()) == null && waited++ < 100)
				Thread.Sleep (50);
			return found;
		}

		static T Find<T> (NSViewController controller) where T : NSViewController =>
			controller as T ?? controller.ChildViewControllers.Select (Find<T>).FirstOrDefault (c => c != null)
				?? ((controller as ViewSwapController)?.CurrentViewController is NSViewController current ? Find<T> (current) : null);

		static object Outlet (object owner, string name) => owner.GetType ().GetProperty (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (owner);

		static void Click (NSMenuItem item) => ((BaseSelectableMenuItemView)item.View).MouseUp (new NSEvent (NSEventType.LeftMouseUp, default, 1));

		static void Quit (Thread thread, NSWindow window)
		{
			MainThread.Invoke (() => window.PerformClose (null));
			if (!thread.Join (500)) {
				var dialog = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as YesNoCancelMessageBoxViewController);
				MainThread.Invoke (() => dialog.View.Subviews.OfType<DYMOButton> ().Single (b => b.Text == DYMO.DCDesktop.Resources.Localization.DialogLoc.DontSave).PerformClick (null));
			}
			Assert.True (thread.Join (5000));
		}

		[Fact]
		public void TheStatusOfAPrinterThatReportsItsRollShowsTheRollInIt ()
		{
			var thread = Start (out var window);
			var workspace = Find<WorkspaceConfigurationController> (window.ContentViewController);
			var picker = (BasePopUpButton)Outlet (workspace, "_printerSelectionButton");

			MainThread.Invoke (() => Click (picker.PopUpMenu.Items.OfType<PrinterMenuItem> ().Single (i => i.Title == "DYMO LabelWriter 550")));
			MainThread.Invoke (() => Click (picker.PopUpMenu.Items.OfType<PrinterStatusMenuItem> ().Single ()));
			var status = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as PrinterStatusController);
			Assert.NotNull (status);
			Assert.Equal ("DYMO LabelWriter 550", status.ViewModel.Printer.Name);
			var roll = WaitFor (() => Find<RollDetectionStatusController> (status));
			Assert.NotNull (roll);
			Assert.Equal ("#30251 | 1-1/8 in x 3-1/2 in (28 mm x 89 mm)", ((NSTextField)Outlet (roll, "_skuTextField")).StringValue);
			Assert.Equal ("Address", ((NSTextField)Outlet (roll, "_longNameTextField")).StringValue);
			MainThread.Invoke (() => ((NSButton)Outlet (status, "_xButton")).PerformClick (null));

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
			Assert.False (((NSTextField)Outlet (dialog, "_scanningTextField")).Hidden);
			Assert.False (dialog.ViewModel.NextCommand.CanExecute (null));
			MainThread.Invoke (() => ((DYMOButton)Outlet (dialog, "_cancelButton")).PerformClick (null));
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
			Assert.Equal ("Address", ((NSTextField)Outlet (dialog, "_nameTextField")).StringValue);
			Assert.Equal ("30251", ((NSTextField)Outlet (dialog, "_detailsTextField")).StringValue);
			Assert.Same (rollStatus, ((RollStatusControl)Outlet (dialog, "_rollStatusControl")).RollStatus);
			MainThread.Invoke (() => dialog.ViewModel.UserInteractionService.CloseActiveWindow ());

			Quit (thread, window);
		}
	}
}
