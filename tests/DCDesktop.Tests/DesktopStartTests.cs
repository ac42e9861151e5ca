using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Commands;
using DYMO.DCDesktop.Events;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels.Dialogs;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The desktop app started through its Main (and so its AppDelegate), as a user runs it, with HOME in a folder of the test's own.</summary>
	public class DesktopStartTests
	{
		[Fact]
		public void StartShowsTheLabelDesignPageHoldingALabelOfTheDefaultPaper ()
		{
			var thread = Start (out var window);

			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			Assert.Same (main.ViewModel.LabelDesignVM, main.ViewModel.ActiveViewModel);
			var swap = main.ChildViewControllers.OfType<ViewSwapController> ().Single ();
			var page = Assert.IsType<LabelDesignViewController> (swap.CurrentViewController);
			Assert.Equal (PaperCatalog.Default.Name, page.ViewModel.CurrentLabel.LabelInfo.Name);

			// An unchanged label: the close button ends the app without asking.
			MainThread.Invoke (() => window.PerformClose (null));
			Assert.True (thread.Join (5000));
		}

		[Fact]
		public void TheTopBarSwitchesThePageAndQuittingWithAChangedLabelAsksToSave ()
		{
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			var vm = main.ViewModel;
			var swap = main.ChildViewControllers.OfType<ViewSwapController> ().Single ();

			Click (TopBarButton (main, "New"));
			Assert.Same (vm.CreateNewLabelViewModel, vm.ActiveViewModel);
			Assert.IsType<NewLabelViewController> (swap.CurrentViewController);
			Click (TopBarButton (main, "Open"));
			Assert.IsType<OpenLabelViewController> (swap.CurrentViewController);
			Click (TopBarButton (main, "Import data"));
			Assert.Same (vm.ImportDataViewModel, vm.ActiveViewModel);
			// The settings button shows no text: it is found by its outlet.
			Click (Outlet<TopPanelButtonControl> (main, "_settingsButton"));
			var settings = Assert.IsType<SettingsViewController> (swap.CurrentViewController);
			var cancel = settings.View.Subviews.OfType<DYMOButton> ().Single (b => b.Text == PreferencesLoc.Cancel);
			MainThread.Invoke (() => cancel.PerformClick (null));
			Assert.IsType<LabelDesignViewController> (swap.CurrentViewController);

			MainThread.Invoke (() => vm.LabelDesignVM.CurrentLabel.ShowBorder = true);
			Assert.True (vm.IsDirty);

			// Cancel keeps the app and its changes.
			MainThread.Invoke (() => window.PerformClose (null));
			var dialog = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as YesNoCancelMessageBoxViewController);
			Assert.NotNull (dialog);
			Assert.Equal (DialogLoc.SaveConfirmText, dialog.ViewModel.Message);
			MainThread.Invoke (() => dialog.ViewModel.CancelCommand.Execute (null));
			Assert.False (thread.Join (300));
			Assert.True (vm.IsDirty);

			// Don't save ends the app.
			MainThread.Invoke (() => window.PerformClose (null));
			dialog = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as YesNoCancelMessageBoxViewController);
			var dontSave = dialog.View.Subviews.OfType<DYMOButton> ().Single (b => b.Text == DialogLoc.DontSave);
			MainThread.Invoke (() => dontSave.PerformClick (null));
			Assert.True (thread.Join (5000));
		}
			[Fact]
		public void AnObjectChosenFromTheAddButtonIsAddedToTheLabelAndUndoTakesItBack ()
		{
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			var page = (LabelDesignViewController)ShownPage (main);
			var label = page.ViewModel.CurrentLabel;
			var before = label.LayoutManager.LabelObjects.Count;

			// The user chooses "Text" in the add button's menu.
			AddObject (page, EditPropertiesLoc.ObjectText);
			Assert.Equal (before + 1, label.LayoutManager.LabelObjects.Count);
			var added = Assert.IsAssignableFrom<ITextObject> (label.LayoutManager.LabelObjects.Last ());
			Assert.Equal ("Text", added.FormattedText.Text);
			Assert.True (main.ViewModel.IsDirty);

			MainThread.Invoke (() => ApplicationCommands.Instance.UndoCommand.Execute (null));
			Assert.Equal (before, page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Count);

			Quit (thread, window);
		}
			[Fact]
		public void CopyAndPasteAddACopyUnderANewNameAndDeleteRemovesTheSelection ()
		{
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			var vm = main.ViewModel.LabelDesignVM;
			var commands = ApplicationCommands.Instance;
			MainThread.Invoke (() => vm.ActionBarViewModel.SelectedLabelObject = vm.ActionBarViewModel.LabelObjects.Single (c => c.LabelObjectType == typeof (IBarcodeObject)));
			var objects = vm.CurrentLabel.LayoutManager.LabelObjects;
			var copied = objects.Last ();
			var before = objects.Count;

			MainThread.Invoke (() => { commands.CopyCommand.Execute (null); commands.PasteCommand.Execute (null); });
			Assert.Equal (before + 1, objects.Count);
			var pasted = (IBarcodeObject)objects.Last ();
			Assert.NotEqual (copied.Name, pasted.Name);
			Assert.StartsWith ("Barcode", pasted.Name);
			Assert.Equal ("12345678", pasted.Data.Text);

			// The pasted copy is selected: delete removes it alone.
			MainThread.Invoke (() => commands.DeleteCommand.Execute (null));
			Assert.Equal (before, objects.Count);
			Assert.Same (copied, objects.Last ());
			Assert.False (commands.DeleteCommand.CanExecute (null));

			Quit (thread, window);
		}

		[Fact]
		public void ThePrintButtonPrintsTheLabelOnTheChosenPrinter ()
		{
			var output = Path.Combine (Path.GetTempPath (), "dcdesktop-print-" + Guid.NewGuid ().ToString ("N"));
			Environment.SetEnvironmentVariable (DYMO.LabelAPI.Printers.PrinterList.OutputVariable, output);
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			var page = (LabelDesignViewController)ShownPage (main);
			var printButton = Outlet<PrintButton> (page, "_printButton");

			MainThread.Invoke (() => printButton.DirectPrintButton.PerformClick (null));
			Assert.NotNull (WaitFor (() => Directory.Exists (output) ? Directory.GetFiles (output, "*.png").FirstOrDefault () : null));
			Assert.Single (Directory.GetFiles (output, "*.png"));

			Quit (thread, window);
		}

		[Fact]
		public void ThePrintSettingsPrintTheCopiesChosen ()
		{
			var output = Path.Combine (Path.GetTempPath (), "dcdesktop-print-" + Guid.NewGuid ().ToString ("N"));
			Environment.SetEnvironmentVariable (DYMO.LabelAPI.Printers.PrinterList.OutputVariable, output);
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			var page = (LabelDesignViewController)ShownPage (main);
			var printButton = Outlet<PrintButton> (page, "_printButton");

			MainThread.Invoke (() => printButton.PrintSettingsButton.PerformClick (null));
			var settings = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as PrintSettingsRegionController);
			Assert.NotNull (settings);
			// One more copy, then Print.
			var copies = Outlet<IntegerUpDown> (settings, "_copiesStepper");
			var increment = (NSButton)typeof (BaseNumericUpDown<int>).GetField ("_incrementButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (copies);
			MainThread.Invoke (() => increment.PerformClick (null));
			Assert.Equal (2, settings.ViewModel.NumCopies);
			MainThread.Invoke (() => Outlet<DYMOButton> (settings, "_printButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => Directory.Exists (output) && Directory.GetFiles (output, "*.png").Length == 2 ? output : null));

			Quit (thread, window);
		}
	}
}
