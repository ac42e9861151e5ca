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
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Mac.Storyboards.Dialogs;
using DYMO.DCDesktop.Mac.ViewControllers.NewLabelViewControllers;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The open page (browse, recent, preview) and the new label page, clicked as a user does in the app
	/// started through its Main.</summary>
	public class OpenAndNewLabelTests
	{
		static string Temp (string name) => Path.Combine (Path.GetTempPath (), "dcdesktop-" + Guid.NewGuid ().ToString ("N") + name);

		static T ShowPage<T> (MainViewController main, string button) where T : NSViewController
		{
			Click (TopBarButton (main, button));
			return Assert.IsType<T> (ShownPage (main));
		}

		/// <summary>A label file saved by the engine: a continuous label with one text.</summary>
		static string SavedLabel ()
		{
			var label = LabelFactory.CreateContinuousLabel ((IContinuousLabelInfo)PaperCatalog.Find ("Continuous30270"));
			var text = new TextObject ("Text");
			text.FormattedText.SetString ("Opened", new FontInfo ("Arial", 12, Brushes.Black));
			label.LayoutManager.LabelObjects.Add (text);
			var path = Temp (".dymo");
			((DYMOLabel)label).Save (path);
			return path;
		}

		/// <summary>Browse opens the file the open panel answers into the design page and adds it to the recent
		/// files; the recent list then opens it again.</summary>
		[Fact]
		public void BrowseOpensTheChosenFileAsTheDesignPagesLabelAndTheRecentListOpensItAgain ()
		{
			var path = SavedLabel ();
			Environment.SetEnvironmentVariable ("DYMO_OPEN_PANEL_PATH", path);
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var vm = main.ViewModel;

			var open = ShowPage<OpenLabelViewController> (main, "Open");
			MainThread.Invoke (() => Outlet<DYMOListButton> (open, "_browseButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => vm.ActiveViewModel == vm.LabelDesignVM ? vm : null));
			Assert.Equal ("Continuous30270", vm.LabelDesignVM.CurrentLabel.LabelInfo.Name);
			Assert.Equal ("Opened", ((ITextObject)vm.LabelDesignVM.CurrentLabel.LayoutManager.LabelObjects.Single ()).FormattedText.Text);
			Assert.Equal (Path.GetFileNameWithoutExtension (path), vm.CurrentLabelTitle);
			Assert.False (vm.IsDirty);

			var first = vm.LabelDesignVM.CurrentLabel;
			open = ShowPage<OpenLabelViewController> (main, "Open");
			MainThread.Invoke (() => Outlet<DYMOListButton> (open, "_recentsButton").PerformClick (null));
			var list = Outlet<NSCollectionView> (open, "_labelCollectionView");
			MainThread.Invoke (() => list.UserSelect (NSIndexPath.Create (0, 0)));
			Assert.Equal (path, open.ViewModel.SelectedLabel.Item);
			MainThread.Invoke (() => Outlet<DYMOButton> (open, "_openButton").PerformClick (null));
			Assert.Same (vm.LabelDesignVM, vm.ActiveViewModel);
			Assert.NotSame (first, vm.LabelDesignVM.CurrentLabel);
			Assert.Equal ("Continuous30270", vm.LabelDesignVM.CurrentLabel.LabelInfo.Name);

			Quit (thread, window);
		}

		/// <summary>The favourite label files that the settings file holds.</summary>
		static System.Collections.Generic.List<string> Favorites () => System.Text.Json.JsonSerializer.Deserialize<DYMO.DCDesktop.Services.DesktopPreferenceService.Settings> (
			File.ReadAllText (DYMO.DCDesktop.Services.DesktopPreferenceService.SettingsFile)).FavoriteLabels;

		/// <summary>A Browse cancelled in the open panel leaves the open page shown and a second Browse opens the file
		/// then chosen; Cancel goes back to the design page, its label kept.</summary>
		[Fact]
		public void ASecondBrowseOpensTheChosenFileAndCancelGoesBackToTheDesignPage ()
		{
			Environment.SetEnvironmentVariable ("DYMO_OPEN_PANEL_PATH", null);
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var vm = main.ViewModel;
			var open = ShowPage<OpenLabelViewController> (main, "Open");
			MainThread.Invoke (() => Outlet<DYMOListButton> (open, "_browseButton").PerformClick (null));
			MainThread.Invoke (() => { });
			Assert.Same (vm.OpenFileViewModel, vm.ActiveViewModel);

			var path = SavedLabel ();
			Environment.SetEnvironmentVariable ("DYMO_OPEN_PANEL_PATH", path);
			MainThread.Invoke (() => Outlet<DYMOListButton> (open, "_browseButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => vm.ActiveViewModel == vm.LabelDesignVM ? vm : null));
			Assert.Equal (path, DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<DYMO.CrossPlatform.Services.Interfaces.ILabelService> ().CurrentLabelPath);

			var label = vm.LabelDesignVM.CurrentLabel;
			open = ShowPage<OpenLabelViewController> (main, "Open");
			MainThread.Invoke (() => Outlet<DYMOButton> (open, "_cancelButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => vm.ActiveViewModel == vm.LabelDesignVM ? vm : null));
			Assert.Same (label, vm.LabelDesignVM.CurrentLabel);

			Quit (thread, window);
		}

		/// <summary>The star of a recent file keeps it in the preferences and lists it under favourites, where its star
		/// removes it again; going to favourites with a recent file selected leaves nothing selected.</summary>
		[Fact]
		public void AStarredFileIsListedUnderFavouritesUntilItsStarIsRemoved ()
		{
			var path = SavedLabel ();
			Environment.SetEnvironmentVariable ("DYMO_OPEN_PANEL_PATH", path);
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var open = ShowPage<OpenLabelViewController> (main, "Open");
			MainThread.Invoke (() => Outlet<DYMOListButton> (open, "_browseButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => main.ViewModel.ActiveViewModel == main.ViewModel.LabelDesignVM ? main : null));
			open = ShowPage<OpenLabelViewController> (main, "Open");
			var list = Outlet<NSCollectionView> (open, "_labelCollectionView");
			MainThread.Invoke (() => Outlet<DYMOListButton> (open, "_recentsButton").PerformClick (null));

			MainThread.Invoke (() => Outlet<NSButton> (list.ItemAtIndex (0), "_favoriteButton").PerformClick (null));
			Assert.Contains (path, Favorites ());
			MainThread.Invoke (() => list.UserSelect (NSIndexPath.Create (0, 0)));
			Assert.Equal (path, open.ViewModel.SelectedLabel.Item);
			MainThread.Invoke (() => Outlet<DYMOListButton> (open, "_favoritesButton").PerformClick (null));
			Assert.Null (open.ViewModel.SelectedLabel);
			var favorite = (FavoriteLabelCollectionViewItem)list.ItemAtIndex (0);
			Assert.Equal (path, favorite.FavoriteLabelWrapper.Item);
			Assert.True (favorite.IsFavorite);

			MainThread.Invoke (() => Outlet<NSButton> (favorite, "_favoriteButton").PerformClick (null));
			Assert.Null (list.ItemAtIndex (0));
			Assert.True (Outlet<NSScrollView> (open, "_labelScrollView").Hidden);
			Assert.DoesNotContain (path, Favorites ());

			Quit (thread, window);
		}

		/// <summary>A file that is no label is reported; the open page stays and the label is kept.</summary>
		[Fact]
		public void AFileThatIsNoLabelIsReportedAndTheLabelIsKept ()
		{
			var path = Temp (".dymo");
			File.WriteAllText (path, "no label");
			Environment.SetEnvironmentVariable ("DYMO_OPEN_PANEL_PATH", path);
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var vm = main.ViewModel;
			var label = vm.LabelDesignVM.CurrentLabel;

			var open = ShowPage<OpenLabelViewController> (main, "Open");
			MainThread.Invoke (() => Outlet<DYMOListButton> (open, "_browseButton").PerformClick (null));
			var box = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as OKMessageBoxViewController);
			Assert.NotNull (box);
			Assert.Equal (string.Format (DialogLoc.InvalidFileText, path), box.ViewModel.Message);
			MainThread.Invoke (() => box.ViewModel.OKCommand.Execute (null));
			Assert.Same (vm.OpenFileViewModel, vm.ActiveViewModel);
			Assert.Same (label, vm.LabelDesignVM.CurrentLabel);

			Quit (thread, window);
		}

		/// <summary>The zoom button of a recent file shows that file's label in the preview dialog.</summary>
		[Fact]
		public void ThePreviewOfARecentFileShowsItsLabel ()
		{
			var path = SavedLabel ();
			Environment.SetEnvironmentVariable ("DYMO_OPEN_PANEL_PATH", path);
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var open = ShowPage<OpenLabelViewController> (main, "Open");
			MainThread.Invoke (() => Outlet<DYMOListButton> (open, "_browseButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => main.ViewModel.ActiveViewModel == main.ViewModel.LabelDesignVM ? main : null));
			open = ShowPage<OpenLabelViewController> (main, "Open");
			MainThread.Invoke (() => Outlet<DYMOListButton> (open, "_recentsButton").PerformClick (null));
			var item = (FavoriteLabelCollectionViewItem)Outlet<NSCollectionView> (open, "_labelCollectionView").ItemAtIndex (0);
			Assert.Equal (path, item.FavoriteLabelWrapper.Item);

			MainThread.Invoke (() => Outlet<NSButton> (item, "_zoomButton").PerformClick (null));
			var preview = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as LabelPreviewController);
			Assert.NotNull (preview);
			Assert.Equal ("Opened", ((ITextObject)preview.ViewModel.Label.LayoutManager.LabelObjects.Single ()).FormattedText.Text);
			// Apps started earlier in this process may show a preview too: each is closed.
			for (var i = 0; i < 10 && (preview = NSApplication.SharedApplication.KeyWindow?.ContentViewController as LabelPreviewController) != null; i++)
				MainThread.Invoke (() => preview.ViewModel.CloseCommand.Execute (null));

			Quit (thread, window);
		}

		/// <summary>A paper chosen on the new label page and a double click on the template put a new empty label
		/// of that paper on the design page.</summary>
		[Fact]
		public void ATemplateCommittedWithTheChosenPaperMakesANewLabelOfThatPaper ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var vm = main.ViewModel;
			var page = ShowPage<NewLabelViewController> (main, "New");
			var tape = PaperCatalog.Find ("12MMX7M BLK/WHI BL1");
			PaperAndPrinterTests.ChoosePaper (PaperAndPrinterTests.OpenPicker (PaperAndPrinterTests.PaperButton (page)), tape.Name);

			var templates = page.ChildViewControllers.OfType<TemplateSelectionViewController> ().Single ();
			var template = (LabelCollectionViewItem)Outlet<NSCollectionView> (templates, "_templatesCollectionView").ItemAtIndex (0);
			var doubleClick = Outlet<NSView> (template, "_labelItemBox").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ();
			MainThread.Invoke (() => doubleClick.Click (2));
			Assert.Same (vm.LabelDesignVM, vm.ActiveViewModel);
			Assert.Equal (tape.Name, vm.LabelDesignVM.CurrentLabel.LabelInfo.Name);
			Assert.Empty (vm.LabelDesignVM.CurrentLabel.LayoutManager.LabelObjects);
			Assert.Equal (MainWindowLoc.UntitledLabel, vm.CurrentLabelTitle);

			Quit (thread, window);
		}
	}
}
