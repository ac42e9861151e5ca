using System;
using System.IO;
using System.Linq;
using System.Threading;
using AppKit;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.MenuItems;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.AdressBookViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The printer picker's Add network printer and the Google and Outlook contact pages, in the app started through its Main.</summary>
	public class PickerAndContactsTests
	{
		/// <summary>A network printer added under a name of the user's own is not offered again by Add network printer.</summary>
		[Fact]
		public void ANetworkPrinterAddedIsNotOfferedAgain ()
		{
			var root = AppContext.BaseDirectory;
			while (!File.Exists (Path.Combine (root, "DYMO.sln")))
				root = Path.GetDirectoryName (root);
			Environment.SetEnvironmentVariable ("DYMO_MAKEQUEUES_PATH", Path.Combine (root, "stubs", "makequeues", "makequeues"));
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage (window.ContentViewController);
			var picker = Outlet<BasePopUpButton> (page.ChildViewControllers.OfType<WorkspaceConfigurationController> ().Single (), "_printerSelectionButton");
			Func<AddNetworkPrinterController> open = () => {
				MainThread.Invoke (() => ((BaseSelectableMenuItemView)picker.PopUpMenu.Items.OfType<AddNetworkPrinterMenuItem> ().Single ().View).MouseUp (new NSEvent (NSEventType.LeftMouseUp, default, 1)));
				var dialog = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as AddNetworkPrinterController);
				var scanning = Outlet<NSTextField> (dialog, "_scanningTextField");
				Assert.NotNull (WaitFor (() => scanning.Hidden ? scanning : null));
				return dialog;
			};
			Func<NSCollectionView, string []> offered = list => Enumerable.Range (0, (int)list.GetNumberOfItems (0)).Select (i => ((NetworkPrinterCollectionViewItem)list.ItemAtIndex (i)).Printer.DisplayName).ToArray ();

			var dialog = open ();
			var list = Outlet<NSCollectionView> (dialog, "_printersCollectionView");
			Assert.Equal (new [] { "DYMO LabelWriter 5XL", "DYMO LabelWriter 4XL" }, offered (list));
			MainThread.Invoke (() => list.UserSelect (NSIndexPath.Create (0, 0)));
			MainThread.Invoke (() => Outlet<NSTextField> (dialog, "_printerNameTextField").TypeText ("Office 5XL"));
			DesktopApp.Click (Outlet<DYMOButton> (dialog, "_nextButton"));
			var finish = Outlet<DYMOButton> (dialog, "_finishedButton");
			for (var waited = 0; finish.Hidden && waited < 300; waited++)
				Thread.Sleep (50);
			Assert.Equal ("DYMO LabelWriter 5XL was added.", Outlet<NSTextField> (dialog, "_instructionsTextField").StringValue);
			DesktopApp.Click (finish);
			dialog = open ();
			Assert.Equal (new [] { "DYMO LabelWriter 4XL" }, offered (Outlet<NSCollectionView> (dialog, "_printersCollectionView")));
			DesktopApp.Click (Outlet<DYMOButton> (dialog, "_cancelButton"));
			Environment.SetEnvironmentVariable ("DYMO_MAKEQUEUES_PATH", null);

			Quit (thread, window);
		}

		/// <summary>On the Google and the Outlook page, a search then a click on the one contact it shows selects that
		/// contact; Fix addresses corrects it.</summary>
		[Fact]
		public void AContactClickedAfterASearchIsTheOneSelectedAndFixed ()
		{
			TestServers.Start ();
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			AddObject (page, EditPropertiesLoc.ObjectAddress);
			MainThread.Invoke (() => Outlet<DYMOButton> (Assert.IsType<AddressObjectController> (PropertyPane (page)), "_manageContactsButton").PerformClick (null));
			var manage = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as ManageContactsViewController);
			var tabs = Outlet<AddressOptionsSegmentControl> (manage, "_optionsSegmentedControl");

			foreach (var tab in new [] { 1, 2 }) {
				MainThread.Invoke (() => tabs.Subviews.OfType<SegmentItemView<EContactMode>> ().TakeLast (3).ElementAt (tab).MouseDown (new NSEvent (NSEventType.LeftMouseDown, default, 1)));
				NSViewController contactsPage = tab == 1 ? manage.ChildViewControllers.OfType<GoogleContactsViewController> ().Single () : manage.ChildViewControllers.OfType<OutlookContactsViewController> ().Single ();
				var contacts = Outlet<NSCollectionView> (contactsPage, tab == 1 ? "_contactsCollectionview" : "_contactsCollectionView");
				var vm = tab == 1 ? ((GoogleContactsViewController)contactsPage).ViewModel : ((OutlookContactsViewController)contactsPage).ViewModel;
				Assert.NotNull (WaitFor (() => contacts.GetNumberOfItems (0) == 3 ? contacts : null, 30));
				MainThread.Invoke (() => Outlet<NSTextField> (contactsPage, "_searchTextField").TypeText ("stone"));
				MainThread.Invoke (() => contacts.UserSelect (NSIndexPath.Create (0, 0)));
				Assert.StartsWith ("Bob Stone\n", Assert.Single (vm.SelectedContacts).RawData);
			}
			var outlook = manage.ChildViewControllers.OfType<OutlookContactsViewController> ().Single ();
			MainThread.Invoke (() => Outlet<DYMOButton> (outlook, "_fixAddressButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => outlook.ViewModel.FixedCount == 1 && !outlook.ViewModel.IsFixing ? outlook : null));
			Assert.Matches (@"^Bob Stone\n250 N OAK AVE\r?\nPORTLAND, OR 97204-\d{4}$", Assert.Single (outlook.ViewModel.SelectedContacts).RawData);

			MainThread.Invoke (() => manage.View.Window.PerformClose (null));
			Quit (thread, window);
		}
	}
}
