using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.MenuItems;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.NewLabelViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.Mac.Views;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Printers;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The paper picker and the one printer of all pages, in the app started through its Main.</summary>
	public class PaperAndPrinterTests
	{
		static T ShowPage<T> (MainViewController main, string button) where T : NSViewController
		{
			Click (TopBarButton (main, button));
			return Assert.IsType<T> (ShownPage (main));
		}

		internal static PaperSelectionButton PaperButton (NSViewController page) =>
			Outlet<PaperSelectionButton> (page.ChildViewControllers.OfType<PaperRegionViewController> ().Single (), "_paperSelectionButton");

		/// <summary>A click on the paper button opens its picker.</summary>
		internal static LabelSelectionMenuItem OpenPicker (PaperSelectionButton button)
		{
			MainThread.Invoke (() => button.MouseDown (new NSEvent (NSEventType.LeftMouseDown, default, 1)));
			return button.LabelSelectionMenuItem;
		}

		/// <summary>The picker's list: each section's header and the names of its papers.</summary>
		static List<(string Header, string Paper, NSIndexPath Path)> Listed (LabelSelectionMenuItem picker)
		{
			var list = Outlet<NSCollectionView> (picker, "_labelCollectionView");
			var listed = new List<(string, string, NSIndexPath)> ();
			MainThread.Invoke (() => {
				var source = (NSCollectionViewDataSource)list.DataSource;
				for (nint section = 0; section < source.GetNumberOfSections (list); section++) {
					var header = ((NSTextField)source.GetView (list, NSCollectionElementKind.SectionHeader, NSIndexPath.Create (section, 0))).StringValue;
					for (nint index = 0; index < source.GetNumberofItems (list, section); index++) {
						var path = NSIndexPath.Create (section, index);
						listed.Add ((header, ((MultipleLabelCollectionViewItem)list.GetItem (path)).Wrapper.DisplayedLabelInfo.Name, path));
					}
				}
			});
			return listed;
		}

		internal static void ChoosePaper (LabelSelectionMenuItem picker, string name) =>
			MainThread.Invoke (() => Outlet<NSCollectionView> (picker, "_labelCollectionView").UserSelect (Listed (picker).Last (p => p.Paper == name).Path));

		internal static PrinterSelectionButton PrinterButton (NSViewController owner) => Outlet<PrinterSelectionButton> (owner, "_printerSelectionButton");

		internal static void ChoosePrinter (PrinterSelectionButton button, string name) => MainThread.Invoke (() =>
			((BaseSelectableMenuItemView)button.PopUpMenu.Items.OfType<PrinterMenuItem> ().Single (i => i.Title == name).View).MouseUp (new NSEvent (NSEventType.LeftMouseUp, default, 1)));

		/// <summary>A search shows the papers whose names hold it, or says none does; the paper picked and Edit label
		/// make a label of that paper, which the design page's paper button shows.</summary>
		[Fact]
		public void ThePaperPickedAfterASearchMakesTheNewLabelAndShowsOnTheDesignPage ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var page = ShowPage<NewLabelViewController> (main, "New");
			var picker = OpenPicker (PaperButton (page));
			var search = Outlet<NSTextField> (picker, "_searchCriteriaTextField");
			var noResults = Outlet<NSStackView> (picker, "_noResultsStackView");

			MainThread.Invoke (() => search.TypeText ("zzz"));
			Assert.Empty (Listed (picker));
			Assert.False (noResults.Hidden);
			MainThread.Invoke (() => search.TypeText ("Tape"));
			Assert.True (noResults.Hidden);
			Assert.Equal (new [] { "12MMX7M BLK/WHI BL1", "6MMX7M-TAPE BLACK/WHITE" }, Listed (picker).Select (p => p.Paper).Distinct ().OrderBy (n => n));
			ChoosePaper (picker, "12MMX7M BLK/WHI BL1");

			Click (Outlet<DYMOButton> (page, "_createButton"));
			var vm = main.ViewModel;
			Assert.Same (vm.LabelDesignVM, vm.ActiveViewModel);
			Assert.Equal ("12MMX7M BLK/WHI BL1", vm.LabelDesignVM.CurrentLabel.LabelInfo.Name);
			var workspace = ((LabelDesignViewController)ShownPage (main)).ChildViewControllers.OfType<WorkspaceConfigurationController> ().Single ();
			Assert.Equal ("12 mm Black on White Tape", Outlet<NSTextField> (PaperButton (workspace), "_paperNameTextField").StringValue);

			Quit (thread, window);
		}

		/// <summary>The picker lists the paper in the chosen printer, then the papers chosen lately (kept in the
		/// preferences), then all papers.</summary>
		[Fact]
		public void ThePickerGroupsThePaperDetectedTheRecentPapersAndAll ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var page = ShowPage<NewLabelViewController> (main, "New");
			var picker = OpenPicker (PaperButton (page));
			ChoosePaper (picker, "6MMX7M-TAPE BLACK/WHITE");
			ChoosePrinter (PrinterButton (page.ChildViewControllers.OfType<PrinterRegionController> ().Single ()), "DYMO LabelWriter 550");

			picker = OpenPicker (PaperButton (page));
			var listed = Listed (picker);
			Assert.Equal (new [] { "DETECTED LABELS", "RECENT LABELS", "ALL LABELS" }, listed.Select (p => p.Header).Distinct ());
			Assert.Equal ("Address30251", listed.Single (p => p.Header == "DETECTED LABELS").Paper);
			Assert.Contains (("RECENT LABELS", "6MMX7M-TAPE BLACK/WHITE"), listed.Select (p => (p.Header, p.Paper)));
			Assert.Equal (PaperCatalog.All.Count, listed.Count (p => p.Header == "ALL LABELS"));
			Assert.Contains ("6MMX7M-TAPE BLACK/WHITE", File.ReadAllText (DYMO.DCDesktop.Services.DesktopPreferenceService.SettingsFile));

			Quit (thread, window);
		}

		/// <summary>With another paper chosen than the one in the chosen printer, the paper button's Switch label
		/// chooses the printer's paper.</summary>
		[Fact]
		public void SwitchLabelChoosesThePaperInThePrinter ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var page = ShowPage<NewLabelViewController> (main, "New");
			ChoosePaper (OpenPicker (PaperButton (page)), "6MMX7M-TAPE BLACK/WHITE");
			ChoosePrinter (PrinterButton (page.ChildViewControllers.OfType<PrinterRegionController> ().Single ()), "DYMO LabelWriter 550");

			var switchLabel = Outlet<DYMOTextButton> (Outlet<RollStatusControl> (PaperButton (page), "_rollStatusControlLarge"), "_switchButton");
			Assert.False (switchLabel.Hidden);
			MainThread.Invoke (() => switchLabel.MouseDown (new NSEvent (NSEventType.LeftMouseDown, default, 1)));
			Click (Outlet<DYMOButton> (page, "_createButton"));
			Assert.Equal ("Address30251", main.ViewModel.LabelDesignVM.CurrentLabel.LabelInfo.Name);

			Quit (thread, window);
		}

		/// <summary>The design page's paper button shows the label's paper in detail: Vertical and OK turn the label,
		/// its objects kept; Horizontal and Cancel leave it.</summary>
		[Fact]
		public void TheDesignPagesPaperButtonTurnsTheLabelOnOkOnly ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var design = (LabelDesignViewController)ShownPage (main);
			AddObject (design, "Text");
			var button = PaperButton (design.ChildViewControllers.OfType<WorkspaceConfigurationController> ().Single ());
			var label = main.ViewModel.LabelDesignVM.CurrentLabel;

			var picker = OpenPicker (button);
			Assert.Same (Outlet<NSView> (picker, "_detailsView"), picker.View);
			MainThread.Invoke (() => Outlet<DYMORadioButton> (picker, "_verticalRadioButton").PerformClick (null));
			MainThread.Invoke (() => Outlet<DYMOButton> (picker, "_detailsOKButton").PerformClick (null));
			Assert.Equal (ELabelOrientation.Portrait, label.Orientation);
			Assert.Single (label.LayoutManager.LabelObjects);

			picker = OpenPicker (button);
			MainThread.Invoke (() => Outlet<DYMORadioButton> (picker, "_horizontalRadioButton").PerformClick (null));
			MainThread.Invoke (() => Outlet<DYMOButton> (picker, "_detailsCancelButton").PerformClick (null));
			Assert.Equal (ELabelOrientation.Portrait, label.Orientation);
			Assert.Same (label, main.ViewModel.LabelDesignVM.CurrentLabel);

			Quit (thread, window);
		}

		/// <summary>A printer chosen on the design page is the one of the new label and open pages and the one printing
		/// uses; one chosen on the new label page, then cancelled, gives the earlier choice back.</summary>
		[Fact]
		public void OnePrinterIsChosenForAllPagesAndPrintingGoesToIt ()
		{
			Environment.SetEnvironmentVariable (PrinterList.OutputVariable, null);
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var design = (LabelDesignViewController)ShownPage (main);
			var designPrinter = PrinterButton (design.ChildViewControllers.OfType<WorkspaceConfigurationController> ().Single ());
			ChoosePrinter (designPrinter, "DYMO LabelWriter 550");

			var page = ShowPage<NewLabelViewController> (main, "New");
			var newPrinter = PrinterButton (page.ChildViewControllers.OfType<PrinterRegionController> ().Single ());
			Assert.Equal ("DYMO LabelWriter 550", newPrinter.CurrentPrinter.Name);
			ChoosePrinter (newPrinter, "DYMO LabelWriter 450");
			Click (Outlet<DYMOButton> (page, "_cancelButton"));
			Assert.Same (design, ShownPage (main));
			Assert.Equal ("DYMO LabelWriter 550", designPrinter.CurrentPrinter.Name);
			var open = ShowPage<OpenLabelViewController> (main, "Open");
			Assert.Equal ("DYMO LabelWriter 550", PrinterButton (open).CurrentPrinter.Name);
			Click (Outlet<DYMOButton> (open, "_cancelButton"));

			var console = Console.Out;
			var written = new StringWriter ();
			Console.SetOut (written);
			try {
				MainThread.Invoke (() => Outlet<PrintButton> (design, "_printButton").DirectPrintButton.PerformClick (null));
				Assert.NotNull (WaitFor (() => written.ToString ().Contains ("Printed job") ? written : null));
			} finally {
				Console.SetOut (console);
			}
			Assert.Contains ("on \"DYMO LabelWriter 550\"", written.ToString ());

			Quit (thread, window);
		}
	}
}
