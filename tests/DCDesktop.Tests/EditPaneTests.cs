using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

// The app is one per process (its shared application, main thread and services): its tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace DCDesktop.Tests
{
	/// <summary>The object properties panel of the design page: the pane of the selected object, whose controls edit it.</summary>
	public class EditPaneTests
	{
		[Fact]
		public void AnAddedBarcodeShowsItsPaneAndAnotherTypeChosenThereChangesIt ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var page = (LabelDesignViewController)ShownPage (main);

			AddObject (page, EditPropertiesLoc.ObjectBarcode);
			var barcode = Assert.IsAssignableFrom<IBarcodeObject> (Assert.Single (page.ViewModel.CurrentLabel.LayoutManager.LabelObjects));
			var pane = Assert.IsType<BarcodeObjectController> (PropertyPane (page));
			Assert.Same (barcode, pane.ViewModel.LabelObject);

			var list = Outlet<BarcodeComboBox> (pane, "_barcodeComboBox");
			Assert.Equal (EBarcodeType.Code128Auto, list.SelectedItem);
			Choose (list.PopUpMenu.Items [list.Items.IndexOf (EBarcodeType.Code39)]);
			Assert.Equal (EBarcodeType.Code39, barcode.BarcodeType);

			Quit (thread, window);
		}

		[Fact]
		public void WhatIsTypedOrChosenInThePanesFieldsAndRadiosReachesTheObject ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);

			AddObject (page, EditPropertiesLoc.ObjectBarcode);
			var barcode = (IBarcodeObject)page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Last ();
			var pane = (BarcodeObjectController)PropertyPane (page);
			MainThread.Invoke (() => Outlet<NSTextField> (pane, "_barcodeDataTextField").TypeText ("HELLO-42"));
			Click (Outlet<NSButton> (pane, "_aboveRadioButton"));
			Assert.Equal ("HELLO-42", barcode.Data.Text);
			Assert.Equal (EBarcodeTextPosition.Top, barcode.TextPosition);

			AddObject (page, EditPropertiesLoc.ObjectLine);
			var line = page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Last ();
			var margins = PropertyPane (page).ChildViewControllers.OfType<MarginEditingViewController> ().Single ();
			MainThread.Invoke (() => {
				Outlet<NSTextField> (margins, "_leftMarginTextField").TypeText ("0.1");
				Outlet<NSTextField> (margins, "_topMarginTextField").TypeText ("0.2");
			});
			Assert.Equal (0.1f, line.Margin.Left, 4);
			Assert.Equal (0.2f, line.Margin.Top, 4);
			// Each field's edit is one undo step.
			MainThread.Invoke (() => DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<DYMO.CrossPlatform.Services.Interfaces.IUndoService> ().Undo ());
			Assert.Equal (0.1f, page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Last ().Margin.Left, 4);
			Assert.Equal (0f, page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Last ().Margin.Top, 4);

			Quit (thread, window);
		}

		[Fact]
		public void TheBoldSegmentShowsTheTextsStateAndAClickMakesItBold ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			AddObject (page, EditPropertiesLoc.ObjectText);
			var text = (ITextObject)page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Last ();
			var format = PropertyPane (page).ChildViewControllers.OfType<TextFormatEditingController> ().Single ();
			var bold = Outlet<TextStyleSegmentedControl> (format, "_textStyleSegmCtrl").Items.Single (i => i.Value == DYMO.LabelAPI.EFontStyle.FontBold);
			Assert.False (bold.IsSelected);

			var segment = (NSView)bold.GetType ().GetProperty ("ContentView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (bold);
			MainThread.Invoke (() => segment.MouseDown (new NSEvent (NSEventType.LeftMouseDown, default, 1)));
			Assert.True (bold.IsSelected);
			Assert.All (text.FormattedText.AllTextSpans, s => Assert.True (s.FontInfo.IsBold));

			Quit (thread, window);
		}

		[Fact]
		public void AFileThatIsNoImageLeavesTheImageAndChosenClipArtIsUsedAndListedUnderFavorites ()
		{
			var notImage = Path.Combine (NewHome (), "notes.png");
			File.WriteAllText (notImage, "no image here");
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			AddObject (page, EditPropertiesLoc.ObjectImage);
			var image = (IImageObject)page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Last ();
			var pane = (ImageObjectController)PropertyPane (page);

			Environment.SetEnvironmentVariable ("DYMO_OPEN_PANEL_PATH", notImage);
			try {
				Click (Outlet<NSButton> (pane, "_browseButton"));
			} finally {
				Environment.SetEnvironmentVariable ("DYMO_OPEN_PANEL_PATH", null);
			}
			Assert.Null (image.ImageData);

			var clipart = Outlet<NSCollectionView> (pane, "_clipartCollectionView");
			var favorites = Outlet<NSCollectionView> (pane, "_favoritesCollectionView");
			ClipartCollectionViewItem chosen = null;
			MainThread.Invoke (() => {
				Assert.Null (clipart.GetItem (NSIndexPath.Create (0, 0)));
				var headers = clipart.Subviews.OfType<ClipartCategoryHeader> ().ToList ();
				Assert.Equal (new [] { "Arrows", "Shapes", "Symbols" }, headers.Select (h => h.HeaderText));
				headers [1].MouseDown (new NSEvent (NSEventType.LeftMouseDown, default, 1));
				var star = NSIndexPath.Create (1, 1);
				chosen = (ClipartCollectionViewItem)clipart.GetItem (star);
				clipart.UserSelect (star);
				((NSClickGestureRecognizer)Outlet<NSImageView> (chosen, "_favoriteImageView").GestureRecognizers.Single ()).Click (1);
			});
			Assert.EndsWith ("Shapes/Star.png", chosen.Wrapper.Item);
			Assert.NotNull (SkiaSharp.SKBitmap.Decode (image.ImageData));
			Assert.Same (chosen.Wrapper, ((ClipartCollectionViewItem)favorites.GetItem (NSIndexPath.Create (0, 0))).Wrapper);

			Quit (thread, window);
		}
	}
}
