using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.MenuItems;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Printers;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The top bar's shop button, the printer picker's list and the label errors count of the design page.</summary>
	public class TopBarAndStatusTests
	{
		[Fact]
		public void TheShopButtonOpensTheShopPageThatTheSettingNames ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var console = Console.Out;
			var output = new StringWriter ();
			Environment.SetEnvironmentVariable (MainWindowViewModel.ShopUrlVariable, "https://shop.example/labels");
			try {
				Console.SetOut (output);
				Click (TopBarButton (main, "Buy labels"));
			} finally {
				Console.SetOut (console);
				Environment.SetEnvironmentVariable (MainWindowViewModel.ShopUrlVariable, null);
			}
			Assert.Contains ("Opened URL: https://shop.example/labels", output.ToString ());
			Quit (thread, window);
		}

		[Fact]
		public void ThePrinterPickerListsThePrintersConnectedWhenItOpens ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage (window.ContentViewController);
			var workspace = page.ChildViewControllers.OfType<WorkspaceConfigurationController> ().Single ();
			var picker = Outlet<PrinterSelectionButton> (workspace, "_printerSelectionButton");
			Func<string []> listed = () => picker.PopUpMenu.Items.OfType<PrinterMenuItem> ().Select (i => i.Title).ToArray ();
			Action open = () => MainThread.Invoke (() => picker.MouseDown (new NSEvent (NSEventType.LeftMouseDown, default, 1)));

			// A printer plugged in after the start.
			var printers = (List<StandInPrinter>)PrinterList.All;
			var plugged = new StandInPrinter { Name = "DYMO LabelWriter Plugged", Kind = "LabelWriter" };
			printers.Add (plugged);
			try {
				Assert.DoesNotContain (plugged.Name, listed ());
				open ();
				Assert.Contains (plugged.Name, listed ());
			} finally {
				printers.Remove (plugged);
			}
			open ();
			Assert.DoesNotContain (plugged.Name, listed ());
			Quit (thread, window);
		}

		[Fact]
		public void TheErrorsCountCountsTheBarcodesInErrorAsTheyChange ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage (window.ContentViewController);
			var errors = Outlet<NSTextField> (page.ChildViewControllers.OfType<LabelErrorsViewController> ().Single (), "_errorsLabel");
			Action<EBarcodeType> chooseType = type => {
				var list = Outlet<BarcodeComboBox> ((BarcodeObjectController)PropertyPane (page), "_barcodeComboBox");
				Choose (list.PopUpMenu.Items [list.Items.IndexOf (type)]);
			};

			AddObject (page, EditPropertiesLoc.ObjectBarcode);
			Assert.StartsWith ("0 ", errors.StringValue);
			// Its data, 12345678, is no EAN-13 code.
			chooseType (EBarcodeType.EAN13);
			Assert.StartsWith ("1 ", errors.StringValue);
			AddObject (page, EditPropertiesLoc.ObjectBarcode);
			chooseType (EBarcodeType.EAN13);
			Assert.StartsWith ("2 ", errors.StringValue);
			chooseType (EBarcodeType.Code39);
			Assert.StartsWith ("1 ", errors.StringValue);
			Quit (thread, window);
		}
	}
}
