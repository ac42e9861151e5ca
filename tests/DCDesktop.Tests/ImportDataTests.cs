using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.ImportDataViewControllers;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.Resources.Localization;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>Importing a data file, clicked as a user does in the app started through its Main.</summary>
	public class ImportDataTests
	{
		static IEnumerable<NSViewController> Descendants (NSViewController controller) =>
			controller.ChildViewControllers.SelectMany (c => new [] { c }.Concat (Descendants (c)));

		/// <summary>Browse reads the CSV the open panel answers; the data selection shows its rows (the first row
		/// names the columns); importing all of them makes one label per row, which the label counter steps
		/// through, and the view data page shows them.</summary>
		[Fact]
		public void ImportingACsvFileMakesOneLabelPerChosenRow ()
		{
			var thread = Start (out var window);
			var csv = Path.Combine (Environment.GetEnvironmentVariable ("HOME"), "names.csv");
			File.WriteAllText (csv, "Name,City\r\nAnn,\"Paris, France\"\r\nBob,Rome\r\n\"Cy \"\"C\"\"\",Oslo\r\n");
			Environment.SetEnvironmentVariable ("DYMO_OPEN_PANEL_PATH", csv);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var vm = main.ViewModel;

			Click (TopBarButton (main, "Import data"));
			var import = Assert.IsType<ImportDataViewController> (ShownPage (main));
			MainThread.Invoke (() => Outlet<DYMOListButton> (import, "_browseFileButton").PerformClick (null));
			var selection = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as DataSelectionViewController);
			Assert.NotNull (selection);
			Assert.Equal (new [] { "Name", "City" }, selection.ViewModel.DataTable.Columns);
			Assert.Equal ("Paris, France", selection.ViewModel.DataTable.Rows [0] ["City"]);
			Assert.Equal ("Cy \"C\"", selection.ViewModel.DataTable.Rows [2] ["Name"]);
			var table = Outlet<NSTableView> (selection, "_tableView");
			Assert.Equal (new [] { "Radio", "Name", "City" }, table.TableColumns ().Select (c => c.Identifier));
			// The rows show at once; with none chosen, Import can't empty the data.
			Assert.Equal (3, table.Subviews.OfType<RadioButtonTableCellView> ().Count ());
			Assert.False (Outlet<DYMOButton> (selection, "_importButton").Enabled);

			MainThread.Invoke (() => Outlet<DYMOCheckBox> (selection, "_selectAllCheckBox").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
			MainThread.Invoke (() => Outlet<DYMOButton> (selection, "_importButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => vm.ActiveViewModel == vm.LabelDesignVM ? vm : null));

			var counter = Descendants (main).OfType<LabelCounterViewController> ().Last ();
			var next = Outlet<NSButton> (counter, "_nextLabelButton");
			Assert.Equal ("1 / 3", Outlet<NSTextField> (counter, "_counterLabelTextField").StringValue);
			Assert.True (next.Enabled);
			MainThread.Invoke (() => next.PerformClick (null));
			MainThread.Invoke (() => next.PerformClick (null));
			Assert.Equal ("3 / 3", Outlet<NSTextField> (counter, "_counterLabelTextField").StringValue);

			Assert.False (Outlet<TopPanelButtonControl> (main, "_viewDataButton").Hidden);
			Click (TopBarButton (main, "View data"));
			var view = Assert.IsType<ViewDataViewController> (ShownPage (main));
			Assert.Equal (new [] { "Bob", "Rome" }, view.ViewModel.DataTable.Rows [1].Values);

			Quit (thread, window);
			// The data service outlives the app in this test process: the next app starts with no imported data, as a new process does.
			ServiceLocator.Instance.CreateServiceFromInterface<IDataService> ().Value.CurrentDataTable = null;
		}

		/// <summary>Browse imports all rows of a CSV of the given text; the design page shows again.</summary>
		public static void ImportAllRows (MainViewController main, string name, string text)
		{
			var csv = Path.Combine (Environment.GetEnvironmentVariable ("HOME"), name);
			File.WriteAllText (csv, text);
			Environment.SetEnvironmentVariable ("DYMO_OPEN_PANEL_PATH", csv);
			Click (TopBarButton (main, "Import data"));
			MainThread.Invoke (() => Outlet<DYMOListButton> (ShownPage (main), "_browseFileButton").PerformClick (null));
			var selection = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as DataSelectionViewController);
			MainThread.Invoke (() => Outlet<DYMOCheckBox> (selection, "_selectAllCheckBox").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
			MainThread.Invoke (() => Outlet<DYMOButton> (selection, "_importButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => main.ViewModel.ActiveViewModel == main.ViewModel.LabelDesignVM ? main : null));
		}

		/// <summary>Outlook contacts on the import page sign in and show the replacement server's contacts, one row each;
		/// importing them all makes them the data.</summary>
		[Fact]
		public void ImportingOutlookContactsMakesOneRowPerContact ()
		{
			TestServers.Start ();
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			Click (TopBarButton (main, "Import data"));
			MainThread.Invoke (() => Outlet<DYMOListButton> (ShownPage (main), "_outlookContactsButton").PerformClick (null));
			var selection = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as DataSelectionViewController);
			MainThread.Invoke (() => Outlet<DYMOCheckBox> (selection, "_selectAllCheckBox").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
			MainThread.Invoke (() => Outlet<DYMOButton> (selection, "_importButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => main.ViewModel.ActiveViewModel == main.ViewModel.LabelDesignVM ? main : null));

			var data = ServiceLocator.Instance.CreateServiceFromInterface<IDataService> ().Value.CurrentDataTable;
			Assert.Equal (3, data.Rows.Count);
			Assert.Equal ("Bob Stone", data.Rows [1] [ContactSelectionLoc.Name]);
			Assert.StartsWith ("250 north oak avenue", data.Rows [1] [ContactSelectionLoc.FullAddress]);

			Quit (thread, window);
			ServiceLocator.Instance.CreateServiceFromInterface<IDataService> ().Value.CurrentDataTable = null;
		}

		/// <summary>An imported file is the first of the import page's recent files; a double click on it there shows
		/// its rows again.</summary>
		[Fact]
		public void AnImportedFileImportsAgainFromTheRecentFiles ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			ImportAllRows (main, "old.csv", "Name\nAnn\n");
			ImportAllRows (main, "cities.csv", "City\nRome\nOslo\n");

			Click (TopBarButton (main, "Import data"));
			var import = Assert.IsType<ImportDataViewController> (ShownPage (main));
			Assert.False (Outlet<NSScrollView> (import, "_recentFilesScrollView").Hidden);
			var recent = (RecentDataFileCollectionViewItem)Outlet<NSCollectionView> (import, "_recentFilesCollectionView").ItemAtIndex (0);
			MainThread.Invoke (() => Outlet<NSBox> (recent, "_Contentbox").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single (g => g.NumberOfClicksRequired == 2).Click (2));
			var selection = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as DataSelectionViewController);
			Assert.Equal (new [] { "City" }, selection.ViewModel.DataTable.Columns);
			Assert.Equal (2, selection.ViewModel.DataTable.Rows.Count);
			MainThread.Invoke (() => Outlet<DYMOButton> (selection, "_cancelButton").PerformClick (null));

			Quit (thread, window);
			ServiceLocator.Instance.CreateServiceFromInterface<IDataService> ().Value.CurrentDataTable = null;
		}
	}
}
