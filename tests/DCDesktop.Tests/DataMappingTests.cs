using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.DataMapping;
using DYMO.DCDesktop.Mac.CustomControls.LabelEditControl;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>Imported data mapped into label objects through the label editor's data mapping icons.</summary>
	public class DataMappingTests
	{
		static IEnumerable<NSView> Descendants (NSView view) => view.Subviews.SelectMany (v => new [] { v }.Concat (Descendants (v)));

		static IEnumerable<NSViewController> Descendants (NSViewController controller) =>
			controller.ChildViewControllers.SelectMany (c => new [] { c }.Concat (Descendants (c)));

		/// <summary>A click on the object's data mapping icon opens its popover, where checking the column maps it.</summary>
		static void MapColumn (ILabelObject labelObject, string column)
		{
			var icon = LabelEditControl.CurrentLabelEditControl.Subviews.OfType<DataMappingImageView> ().Single (v => v.LabelObject == labelObject);
			MainThread.Invoke (() => icon.MouseDown (new NSEvent (NSEventType.LeftMouseDown, default, 1)));
			Click (icon);
			var list = Descendants (NSApplication.SharedApplication.KeyWindow.ContentViewController.View).OfType<DMControl> ().Single ();
			var item = list.Subviews.OfType<DataMappingListItem> ().Single (i => i.ID == column);
			MainThread.Invoke (() => item.Subviews.OfType<DYMOCheckBox> ().Single ().GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
		}

		/// <summary>With 3 rows imported, a text mapped to Name and a barcode mapped to Code show the counter's row and
		/// print one label per row with its data.</summary>
		[Fact]
		public void MappedObjectsShowTheCountersRowAndPrintEachRow ()
		{
			var output = Path.Combine (Path.GetTempPath (), "dcdesktop-print-" + Guid.NewGuid ().ToString ("N"));
			Environment.SetEnvironmentVariable (DYMO.LabelAPI.Printers.PrinterList.OutputVariable, output);
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			var page = (LabelDesignViewController)ShownPage (main);
			ImportDataTests.ImportAllRows (main, "people.csv", "Name,City,Code\nAnn,Paris,A1\nBob,Rome,B2\nCy,Oslo,C3\n");
			var objects = page.ViewModel.CurrentLabel.LayoutManager.LabelObjects;
			AddObject (page, EditPropertiesLoc.ObjectText);
			var text = (ITextObject)objects.Last ();
			AddObject (page, EditPropertiesLoc.ObjectBarcode);
			var barcode = (IBarcodeObject)objects.Last ();

			MapColumn (text, "Name");
			MapColumn (barcode, "Code");
			Assert.Equal ("Ann", text.FormattedText.Text);
			Assert.Equal ("A1", barcode.Data.Text);
			var counter = Descendants (main).OfType<LabelCounterViewController> ().Last ();
			MainThread.Invoke (() => Outlet<NSButton> (counter, "_nextLabelButton").PerformClick (null));
			Assert.Equal ("Bob", text.FormattedText.Text);
			Assert.Equal ("B2", barcode.Data.Text);

			MainThread.Invoke (() => Outlet<PrintButton> (page, "_printButton").DirectPrintButton.PerformClick (null));
			Assert.NotNull (WaitFor (() => Directory.Exists (output) && Directory.GetFiles (output, "*.png").Length == 3 ? output : null));
			Assert.Equal (3, Directory.GetFiles (output, "*.png").Select (f => Convert.ToBase64String (File.ReadAllBytes (f))).Distinct ().Count ());

			Quit (thread, window);
			ServiceLocator.Instance.CreateServiceFromInterface<IDataService> ().Value.CurrentDataTable = null;
		}
	}
}
