using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.LabelEditControl;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewModels;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The label editor and the undo steps follow what the design page's other controls do to an object.</summary>
	public class EditorSyncTests
	{
		/// <summary>The mouse pressed at that point of the editor, dragged by so many points and let go.</summary>
		static void ClickAt (LabelEditControl editor, CGPoint point, double dragBy = 0)
		{
			var at = editor.ConvertPointToView (point, null);
			MouseDrag (editor, at, new CGPoint (at.X + dragBy, at.Y));
		}

		static CGRect Shown (LabelEditControl editor, ILabelObject labelObject) =>
			editor.Subviews.OfType<SkiaLabelObject> ().Single (v => v.LabelObject == labelObject).Frame;

		[Fact]
		public void AnObjectAlignedOrPutBackByUndoIsShownAndClickedWhereItsLayoutIs ()
		{
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			var page = (LabelDesignViewController)ShownPage (main);
			var editor = Outlet<LabelEditControl> (page, "_labelEditControl");
			var alignToLabel = Outlet<AlignToLabelButton> (page.ChildViewControllers.OfType<ActionBarViewController> ().Single (), "_alignToLabelButton");
			AddObject (page, EditPropertiesLoc.ObjectText);
			AddObject (page, EditPropertiesLoc.ObjectBarcode);
			var barcode = page.ViewModel.CurrentLabel.LayoutManager.LabelObjects [1];
			var before = Shown (editor, barcode);

			Choose (alignToLabel.PayloadDictionary.Single (p => Equals (p.Value.MenuItemData, EAlignToLabel.Bottom)).Key);
			var after = Shown (editor, barcode);
			Assert.Equal (editor.Subviews.OfType<SkiaLabelFrame> ().Single ().Frame.Bottom, after.Bottom, 3);
			Assert.True (after.Bottom - 1 > before.Bottom);
			ClickAt (editor, new CGPoint (after.GetMidX (), after.Bottom - 1));
			Assert.Same (barcode, Assert.Single (ServiceLocator.Instance.CreateTypeFromInterface<ILabelService> ().SelectedObjects));

			Click (Outlet<NSView> (main, "_undoButton"));
			Assert.Equal (before, Shown (editor, editor.Label.LayoutManager.LabelObjects [1]));
			Click (Outlet<NSView> (main, "_redoButton"));
			Assert.Equal (after, Shown (editor, editor.Label.LayoutManager.LabelObjects [1]));

			Quit (thread, window);
		}

		[Fact]
		public void APaneEditAfterAClickOnTheObjectIsItsOwnUndoStep ()
		{
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			var page = (LabelDesignViewController)ShownPage (main);
			var editor = Outlet<LabelEditControl> (page, "_labelEditControl");
			AddObject (page, EditPropertiesLoc.ObjectBarcode);
			var barcode = (IBarcodeObject)Assert.Single (page.ViewModel.CurrentLabel.LayoutManager.LabelObjects);
			var shown = Shown (editor, barcode);
			ClickAt (editor, new CGPoint (shown.GetMidX (), shown.GetMidY ()));

			var list = Outlet<BarcodeComboBox> (PropertyPane (page), "_barcodeComboBox");
			Choose (list.PopUpMenu.Items [list.Items.IndexOf (EBarcodeType.Code39)]);
			Assert.Equal (EBarcodeType.Code39, barcode.BarcodeType);
			Click (Outlet<NSView> (main, "_undoButton"));
			var undone = Assert.IsAssignableFrom<IBarcodeObject> (Assert.Single (editor.Label.LayoutManager.LabelObjects));
			Assert.Equal (EBarcodeType.Code128Auto, undone.BarcodeType);

			// After a drag of the object, a pane edit is its own step too: Undo leaves the object where it was dragged.
			shown = Shown (editor, undone);
			ClickAt (editor, new CGPoint (shown.GetMidX (), shown.GetMidY ()), 20);
			var dragged = undone.Layout.Rect.Left;
			Choose (list.PopUpMenu.Items [list.Items.IndexOf (EBarcodeType.Code39)]);
			Click (Outlet<NSView> (main, "_undoButton"));
			undone = Assert.IsAssignableFrom<IBarcodeObject> (Assert.Single (editor.Label.LayoutManager.LabelObjects));
			Assert.Equal ((EBarcodeType.Code128Auto, dragged), (undone.BarcodeType, undone.Layout.Rect.Left));

			Quit (thread, window);
		}

		[Fact]
		public void APaneEditAfterAlignOrArrangeIsItsOwnUndoStep ()
		{
			var thread = Start (out var window);
			var main = (MainViewController)window.ContentViewController;
			var page = (LabelDesignViewController)ShownPage (main);
			var actionBar = page.ChildViewControllers.OfType<ActionBarViewController> ().Single ();
			var alignToLabel = Outlet<AlignToLabelButton> (actionBar, "_alignToLabelButton");
			var arrange = Outlet<ArrangeObjectButton> (actionBar, "_arrangeObjectsButton");
			IBarcodeObject Barcode () => page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.OfType<IBarcodeObject> ().SingleOrDefault ();
			void Code39 ()
			{
				var list = Outlet<BarcodeComboBox> (PropertyPane (page), "_barcodeComboBox");
				Choose (list.PopUpMenu.Items [list.Items.IndexOf (EBarcodeType.Code39)]);
			}
			void Undo () => Click (Outlet<NSView> (main, "_undoButton"));
			AddObject (page, EditPropertiesLoc.ObjectText);
			AddObject (page, EditPropertiesLoc.ObjectBarcode);
			var left = Barcode ().Layout.Rect.Left;

			Choose (alignToLabel.PayloadDictionary.Single (p => Equals (p.Value.MenuItemData, EAlignToLabel.Right)).Key);
			var right = Barcode ().Layout.Rect.Left;
			Code39 ();
			Undo ();
			Assert.Equal ((EBarcodeType.Code128Auto, right), (Barcode ().BarcodeType, Barcode ().Layout.Rect.Left));
			Undo ();
			Assert.Equal (left, Barcode ().Layout.Rect.Left);
			Undo ();
			Assert.Null (Barcode ());

			AddObject (page, EditPropertiesLoc.ObjectBarcode);
			Choose (arrange.PayloadDictionary.Single (p => Equals (p.Value.MenuItemData, EObjectArrange.SendToBack)).Key);
			Code39 ();
			Undo ();
			Assert.Equal ((EBarcodeType.Code128Auto, 0), (Barcode ().BarcodeType, page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.IndexOf (Barcode ())));
			Undo ();
			Assert.Equal (1, page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.IndexOf (Barcode ()));

			Quit (thread, window);
		}
	}
}
