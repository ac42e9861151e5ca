using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.AddressBook;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.AddressBook;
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
	/// <summary>Imported data mapped into label objects, and addresses added to lists, through the label editor's
	/// icons by the objects.</summary>
	public class DataMappingTests
	{
		static IEnumerable<NSView> Descendants (NSView view) => view.Subviews.SelectMany (v => new [] { v }.Concat (Descendants (v)));

		static IEnumerable<NSViewController> Descendants (NSViewController controller) =>
			controller.ChildViewControllers.SelectMany (c => new [] { c }.Concat (Descendants (c)));

		/// <summary>A click on the object's icon of the type opens its popover; there the user checks the item with the ID.</summary>
		static void CheckInPopover<T> (ILabelObject labelObject, string id) where T : DataMappingImageView
		{
			var icon = LabelEditControl.CurrentLabelEditControl.Subviews.OfType<T> ().Single (v => v.LabelObject == labelObject && v.GetType () == typeof (T));
			MainThread.Invoke (() => icon.MouseDown (new NSEvent (NSEventType.LeftMouseDown, default, 1)));
			Click (icon);
			var list = Descendants (NSApplication.SharedApplication.KeyWindow.ContentViewController.View).OfType<DMControl> ().Single ();
			var item = WaitFor (() => list.Subviews.OfType<DataMappingListItem> ().SingleOrDefault (i => i.ID == id));
			MainThread.Invoke (() => item.Subviews.OfType<DYMOCheckBox> ().Single ().GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
		}

		static void MapColumn (ILabelObject labelObject, string column) => CheckInPopover<DataMappingImageView> (labelObject, column);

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

		/// <summary>A mapped field shows as a field in the in-place text editing; the text typed around it goes into the
		/// object with the field kept.</summary>
		[Fact]
		public void TextTypedAroundAMappedFieldKeepsTheField ()
		{
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			var page = (LabelDesignViewController)ShownPage (main);
			ImportDataTests.ImportAllRows (main, "names.csv", "Name\nAnn\nBob\n");
			AddObject (page, EditPropertiesLoc.ObjectText);
			var text = (ITextObject)page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Last ();
			MapColumn (text, "Name");

			var editor = LabelEditControl.CurrentLabelEditControl;
			var view = editor.Subviews.OfType<SkiaLabelObject> ().Single (v => v.LabelObject == text);
			var at = editor.ConvertPointToView (new CGPoint (view.Frame.X + 2, view.Frame.Y + 2), null);
			MainThread.Invoke (() => {
				editor.MouseDown (new NSEvent (NSEventType.LeftMouseDown, at, 1));
				editor.MouseUp (new NSEvent (NSEventType.LeftMouseUp, at, 1));
				editor.MouseDown (new NSEvent (NSEventType.LeftMouseDown, at, 2));
				var field = (NSTextAttachment)editor.TextEditor.AttributedStringValue.GetAttribute (NSStringAttributeKey.Attachment, 0, out _);
				Assert.Equal ("Name", ((NSMappingTextAttachementCell)field.AttachmentCell).ColumnName);
				Assert.Equal ("Name", field.AttachmentCell.Image.Name);
				editor.TextEditor.TypeText ("Dear \uFFFC!");
				editor.TextEditor.EndEditing ();
			});
			Assert.Equal ("Dear Ann!", text.FormattedText.Text);
			MainThread.Invoke (() => Outlet<NSButton> (Descendants (main).OfType<LabelCounterViewController> ().Last (), "_nextLabelButton").PerformClick (null));
			Assert.Equal ("Dear Bob!", text.FormattedText.Text);

			Quit (thread, window);
			ServiceLocator.Instance.CreateServiceFromInterface<IDataService> ().Value.CurrentDataTable = null;
		}

		/// <summary>Checking a list of the address book in an address object's add-to-list popover adds the object's
		/// address to the list.</summary>
		[Fact]
		public void AnAddressObjectsAddressGoesIntoTheListCheckedByIt ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			var list = new AddressList { Name = "Mapped" };
			AddressBookDB.Instance.InsertList (list).Wait ();
			AddObject (page, EditPropertiesLoc.ObjectAddress);
			var address = (IAddressObject)page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Last ();

			CheckInPopover<AddressListMappingImageView> (address, list.ID.ToString ());
			var entries = WaitFor (() => AddressBookDB.Instance.GetEntriesForList (list).Result is var e && e.Count > 0 ? e : null);
			Assert.Equal ("Address", Assert.Single (entries).RawData);

			Quit (thread, window);
			AddressBookDB.Instance.DeleteAllEntriesForList (list).Wait ();
			AddressBookDB.Instance.DeleteList (list).Wait ();
		}
	}
}
