using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using DYMO.AddressBook;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.AdressBookViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers.QRObjectControllers;
using DYMO.LabelAPI;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.Resources.Localization;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The DYMO address book, opened from an address object's pane as a user does.</summary>
	public class AddressBookTests
	{
		/// <summary>The user chooses New list, the first item of the DYMO page's lists box (the dialog may have added a
		/// list of its own as it appeared); the new list is chosen.</summary>
		static AddressList ChooseNewList (DYMOContactsViewController dymo)
		{
			var vm = dymo.ViewModel;
			var lists = Outlet<DYMOListsComboBox> (dymo, "_listComboBox");
			WaitFor (() => lists.Items.Count >= 2 ? lists : null);
			MainThread.Invoke (() => { });
			WaitFor (() => vm.Lists.Skip (2).All (l => l.ID > 0) && (vm.Lists.Count == 2 || vm.SelectedAddressList != null) ? vm : null);
			var count = vm.Lists.Count;
			Choose (lists.PopUpMenu.Items [lists.Items.ToList ().FindIndex (l => l.Name == ManageContactsLoc.NewList)]);
			return WaitFor (() => vm.Lists.Count > count && vm.SelectedAddressList == vm.Lists.Last () && vm.SelectedAddressList.ID > 0 ? vm.SelectedAddressList : null);
		}

		/// <summary>Deletes the DYMO page's lists through its delete list buttons.</summary>
		static void DeleteLists (DYMOContactsViewController dymo)
		{
			var vm = dymo.ViewModel;
			while (vm.Lists.Count > 2) {
				var count = vm.Lists.Count;
				MainThread.Invoke (() => Outlet<NSButton> (dymo, "_deleteButton").PerformClick (null));
				MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_deleteListButton").PerformClick (null));
				Assert.NotNull (WaitFor (() => vm.Lists.Count < count ? vm : null));
			}
		}

		/// <summary>Manage contacts opens the dialog on the DYMO page; a new entry typed there is stored in the address
		/// book database, the search filters the entries, the selected entry is deleted from the database and so is the list.</summary>
		[Fact]
		public async Task AnEntryAddedInTheDymoAddressBookIsStoredFoundBySearchAndDeleted ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var page = (LabelDesignViewController)ShownPage (main);
			AddObject (page, EditPropertiesLoc.ObjectAddress);
			var pane = Assert.IsType<AddressObjectController> (PropertyPane (page));

			MainThread.Invoke (() => Outlet<DYMOButton> (pane, "_manageContactsButton").PerformClick (null));
			var manage = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as ManageContactsViewController);
			Assert.NotNull (manage);
			var dymo = manage.ChildViewControllers.OfType<DYMOContactsViewController> ().Single ();
			var vm = dymo.ViewModel;
			Assert.Same (manage.ViewModel.DymoVM, vm);
			var list = ChooseNewList (dymo);
			Assert.NotNull (list);

			MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_newEntryButton").PerformClick (null));
			Assert.True (vm.IsAddingEntry);
			MainThread.Invoke (() => Outlet<NSTextField> (dymo, "_newEntryTextField").TypeText ("Ann Lee\n1 Main St\nSpringfield"));
			var add = Outlet<DYMOButton> (dymo, "_addToListButton");
			Assert.True (add.Enabled);
			MainThread.Invoke (() => add.PerformClick (null));
			var entry = WaitFor (() => vm.Entries.FirstOrDefault ());
			Assert.Equal ("Ann Lee\n1 Main St\nSpringfield", entry.RawData);
			Assert.Contains (await AddressBookDB.Instance.GetEntriesForList (list), e => e.RawData == entry.RawData);

			var search = Outlet<NSTextField> (dymo, "_searchTextField");
			MainThread.Invoke (() => search.TypeText ("nobody"));
			Assert.Empty (vm.FilteredEntries);
			MainThread.Invoke (() => search.TypeText ("main st"));
			Assert.Single (vm.FilteredEntries);

			MainThread.Invoke (() => Outlet<NSCollectionView> (dymo, "_addressesCollectionView").UserSelect (NSIndexPath.Create (0, 0)));
			Assert.Equal (new [] { entry }, vm.SelectedEntries);
			MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_deleteEntryButton").PerformClick (null));
			Assert.True (vm.IsDeletingEntry);
			MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_confirmDeleteButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => vm.Entries.Count == 0 ? vm : null));
			Assert.Empty (await AddressBookDB.Instance.GetEntriesForList (list));

			DeleteLists (dymo);
			Assert.DoesNotContain (await AddressBookDB.Instance.GetLists (), l => l.ID == list.ID);
			MainThread.Invoke (() => manage.View.Window.PerformClose (null));
			Assert.Same (window, WaitFor (() => NSApplication.SharedApplication.KeyWindow == window ? window : null));
			MainThread.Invoke (() => window.PerformClose (null));
			var dialog = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as YesNoCancelMessageBoxViewController);
			MainThread.Invoke (() => dialog.View.Subviews.OfType<DYMOButton> ().Single (b => b.Text == DialogLoc.DontSave).PerformClick (null));
			Assert.True (thread.Join (5000));
		}

		/// <summary>Opens manage contacts from a new address object's pane; the dialog and its DYMO page.</summary>
		static ManageContactsViewController OpenManageContacts (AddressObjectController pane)
		{
			MainThread.Invoke (() => Outlet<DYMOButton> (pane, "_manageContactsButton").PerformClick (null));
			return WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as ManageContactsViewController);
		}

		/// <summary>New list adds a list and Rename list renames it; an entry's text edited in place is stored; after the Google tab the DYMO tab
		/// shows the DYMO page again; select all checks the items; opened again, the dialog shows the list's entries.</summary>
		[Fact]
		public async Task TheDymoPageAddsAListEditsItsEntriesAndShowsThemWhenOpenedAgain ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			AddObject (page, EditPropertiesLoc.ObjectAddress);
			var pane = Assert.IsType<AddressObjectController> (PropertyPane (page));
			var manage = OpenManageContacts (pane);
			var dymo = manage.ChildViewControllers.OfType<DYMOContactsViewController> ().Single ();
			var list = ChooseNewList (dymo);
			Assert.StartsWith ("List ", list.Name);
			Assert.Contains (await AddressBookDB.Instance.GetLists (), l => l.ID == list.ID);
			var lists = Outlet<DYMOListsComboBox> (dymo, "_listComboBox");
			Choose (lists.PopUpMenu.Items [lists.Items.ToList ().FindIndex (l => l.Name == ManageContactsLoc.RenameList)]);
			var name = Outlet<NSTextField> (dymo, "_editTextField");
			Assert.False (name.Hidden);
			MainThread.Invoke (() => { name.TypeText ("Customers"); name.EndEditing (); });
			Assert.NotNull (WaitFor (() => AddressBookDB.Instance.GetLists ().Result.FirstOrDefault (l => l.ID == list.ID && l.Name == "Customers")));
			MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_newEntryButton").PerformClick (null));
			MainThread.Invoke (() => Outlet<NSTextField> (dymo, "_newEntryTextField").TypeText ("Ann Lee\n1 Main St"));
			MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_addToListButton").PerformClick (null));
			var entries = Outlet<NSCollectionView> (dymo, "_addressesCollectionView");
			var item = WaitFor (() => entries.ItemAtIndex (0) as AddressBookEntryViewItem);
			MainThread.Invoke (() => {
				Outlet<NSButton> (item, "_editAddressButton").PerformClick (null);
				Outlet<NSTextField> (item, "_addressTextField").TypeText ("Ann Lee\n2 Oak St");
				Outlet<NSTextField> (item, "_addressTextField").EndEditing ();
			});
			Assert.NotNull (WaitFor (() => AddressBookDB.Instance.GetEntriesForList (list).Result.FirstOrDefault (e => e.RawData == "Ann Lee\n2 Oak St")));

			var tabs = Outlet<AddressOptionsSegmentControl> (manage, "_optionsSegmentedControl");
			void Tab (int i) => MainThread.Invoke (() => tabs.Subviews.OfType<SegmentItemView<EContactMode>> ().TakeLast (3).ElementAt (i).MouseDown (new NSEvent (NSEventType.LeftMouseDown, default, 1)));
			Tab (1);
			Assert.True (Outlet<NSView> (manage, "_dymoContactsContainerView").Hidden);
			Tab (0);
			Assert.False (Outlet<NSView> (manage, "_dymoContactsContainerView").Hidden);
			MainThread.Invoke (() => Outlet<DYMOCheckBox> (dymo, "_selectAllCheckBox").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
			Assert.True (((AddressBookEntryViewItem)entries.ItemAtIndex (0)).Selected);

			MainThread.Invoke (() => manage.View.Window.PerformClose (null));
			manage = OpenManageContacts (pane);
			dymo = manage.ChildViewControllers.OfType<DYMOContactsViewController> ().Single ();
			entries = Outlet<NSCollectionView> (dymo, "_addressesCollectionView");
			lists = Outlet<DYMOListsComboBox> (dymo, "_listComboBox");
			var index = WaitFor (() => lists.Items.FirstOrDefault (l => l.ID == list.ID) is AddressList l ? (object)lists.Items.IndexOf (l) : null);
			Choose (lists.PopUpMenu.Items [(int)index]);
			Assert.NotNull (WaitFor (() => entries.GetNumberOfItems (0) == 1 ? entries : null));
			DeleteLists (dymo);
			MainThread.Invoke (() => manage.View.Window.PerformClose (null));
			Quit (thread, window);
		}

		/// <summary>The Google tab signs in and lists the Google contacts of the replacement server; its search filters them
		/// and Fix addresses corrects the selected one; the Outlook tab lists the Outlook contacts, and a contact whose
		/// address the server can't find counts as unable to fix.</summary>
		[Fact]
		public void TheGoogleAndOutlookPagesListSearchAndFixTheSignedInServicesContacts ()
		{
			TestServers.Start ();
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			AddObject (page, EditPropertiesLoc.ObjectAddress);
			var manage = OpenManageContacts (Assert.IsType<AddressObjectController> (PropertyPane (page)));
			var tabs = Outlet<AddressOptionsSegmentControl> (manage, "_optionsSegmentedControl");
			void Tab (int i) => MainThread.Invoke (() => tabs.Subviews.OfType<SegmentItemView<EContactMode>> ().TakeLast (3).ElementAt (i).MouseDown (new NSEvent (NSEventType.LeftMouseDown, default, 1)));

			Tab (1);
			var google = manage.ChildViewControllers.OfType<GoogleContactsViewController> ().Single ();
			var contacts = Outlet<NSCollectionView> (google, "_contactsCollectionview");
			Assert.NotNull (WaitFor (() => contacts.GetNumberOfItems (0) == 3 ? contacts : null, 30));
			Assert.Equal ("3 contacts", Outlet<NSTextField> (google, "_numContactsLabel").StringValue);
			MainThread.Invoke (() => Outlet<NSTextField> (google, "_searchTextField").TypeText ("oak"));
			Assert.Equal (1, contacts.GetNumberOfItems (0));
			MainThread.Invoke (() => Outlet<DYMOCheckBox> (google, "_selectAllCheckBox").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
			MainThread.Invoke (() => Outlet<DYMOButton> (google, "_fixAddressButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => google.ViewModel.FixedCount == 1 && !google.ViewModel.IsFixing ? google : null));
			Assert.Matches (@"^Bob Stone\n250 N OAK AVE\r?\nPORTLAND, OR 97204-\d{4}$", ((AddressBookEntryViewItem)contacts.ItemAtIndex (0)).AddressEntry.RawData);

			Tab (2);
			var outlook = manage.ChildViewControllers.OfType<OutlookContactsViewController> ().Single ();
			contacts = Outlet<NSCollectionView> (outlook, "_contactsCollectionView");
			Assert.NotNull (WaitFor (() => contacts.GetNumberOfItems (0) == 3 ? contacts : null, 30));
			MainThread.Invoke (() => Outlet<NSTextField> (outlook, "_searchTextField").TypeText ("cara"));
			MainThread.Invoke (() => Outlet<DYMOCheckBox> (outlook, "_selectAllCheckBox").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
			MainThread.Invoke (() => Outlet<DYMOButton> (outlook, "_fixAddressButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => outlook.ViewModel.ErrorCount == 1 && !outlook.ViewModel.IsFixing ? outlook : null));
			Assert.Equal (0, outlook.ViewModel.FixedCount);

			MainThread.Invoke (() => manage.View.Window.PerformClose (null));
			Quit (thread, window);
		}

		/// <summary>A list made in manage contacts shows in the address pane's lists box when the dialog closes; an entry
		/// chosen there becomes the object's address, which Fix address corrects through the address server; an address
		/// the server can't find shows Unable to fix.</summary>
		[Fact]
		public void TheAddressPaneListsTheAddressBooksListsAndFixesTheObjectsAddress ()
		{
			TestServers.Start ();
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			AddObject (page, EditPropertiesLoc.ObjectAddress);
			var pane = Assert.IsType<AddressObjectController> (PropertyPane (page));
			var manage = OpenManageContacts (pane);
			var dymo = manage.ChildViewControllers.OfType<DYMOContactsViewController> ().Single ();
			var list = ChooseNewList (dymo);
			foreach (var address in new [] { "Ann Lee\n1 Main Street\nAnytown, NY 12345", "Bob Stone\nElm Road\nAustin, TX 78701" }) {
				MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_newEntryButton").PerformClick (null));
				MainThread.Invoke (() => Outlet<NSTextField> (dymo, "_newEntryTextField").TypeText (address));
				MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_addToListButton").PerformClick (null));
				Assert.NotNull (WaitFor (() => dymo.ViewModel.Entries.Any (e => e.RawData == address) ? dymo : null));
			}
			if (dymo.ViewModel.Lists.Count > 3) { // the list the dialog may have made as it appeared is deleted: one list is left
				Choose (Outlet<DYMOListsComboBox> (dymo, "_listComboBox").PopUpMenu.Items [2]);
				MainThread.Invoke (() => Outlet<NSButton> (dymo, "_deleteButton").PerformClick (null));
				MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_deleteListButton").PerformClick (null));
				Assert.Same (list, WaitFor (() => dymo.ViewModel.Lists.Count == 3 ? dymo.ViewModel.SelectedAddressList : null));
			}
			MainThread.Invoke (() => manage.View.Window.PerformClose (null));

			// The lists box is filled again as the dialog's changes come in; the user chooses the list once it is there.
			var lists = Outlet<AddressListComboBox> (pane, "_addressListComboBox");
			for (var tries = 0; tries < 5 && pane.ViewModel.SelectedAddressList?.ID != list.ID; tries++) {
				MainThread.Invoke (() => {
					var index = lists.Items.ToList ().FindIndex (l => l.ID == list.ID);
					if (index >= 0)
						Choose (lists.PopUpMenu.Items [index]);
				});
				Thread.Sleep (200);
			}
			Assert.Equal (list.ID, pane.ViewModel.SelectedAddressList?.ID);
			var entries = Outlet<NSCollectionView> (pane, "_addressesCollectionView");
			Assert.NotNull (WaitFor (() => entries.GetNumberOfItems (0) == 2 ? entries : null));
			MainThread.Invoke (() => entries.UserSelect (NSIndexPath.Create (0, 0)));
			Assert.Equal ("Ann Lee\n1 Main Street\nAnytown, NY 12345", pane.ViewModel.LabelObject.FormattedText.Text);
			var fix = Outlet<DYMOButton> (pane, "_fixButton");
			Assert.True (fix.Enabled);
			MainThread.Invoke (() => fix.PerformClick (null));
			Assert.NotNull (WaitFor (() => fix.Text == DYMO.DCDesktop.Mac.Localization.EditPropertiesLoc.AddressUpdated ? fix : null));
			Assert.Equal ("Ann Lee\n1 MAIN ST\nANYTOWN, NY 12345-4554", pane.ViewModel.LabelObject.FormattedText.Text.Replace ("\r", ""));

			void Tick (int i) => MainThread.Invoke (() => Outlet<DYMOCheckBox> (entries.ItemAtIndex (i), "_checkBox").GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
			Tick (0);
			Tick (1);
			Assert.StartsWith ("Bob Stone", pane.ViewModel.LabelObject.FormattedText.Text);
			MainThread.Invoke (() => fix.PerformClick (null));
			Assert.NotNull (WaitFor (() => fix.Text == DYMO.DCDesktop.Mac.Localization.EditPropertiesLoc.UnableToFix ? fix : null));

			// With the one list there, an address object added after a new start shows that list and its entries unchosen.
			Quit (thread, window);
			thread = Start (out window, false);
			page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			AddObject (page, EditPropertiesLoc.ObjectAddress);
			pane = Assert.IsType<AddressObjectController> (PropertyPane (page));
			lists = Outlet<AddressListComboBox> (pane, "_addressListComboBox");
			Assert.NotNull (WaitFor (() => lists.SelectedItem?.ID == list.ID ? lists : null));
			Assert.Equal (list.ID, pane.ViewModel.SelectedAddressList?.ID);
			entries = Outlet<NSCollectionView> (pane, "_addressesCollectionView");
			Assert.NotNull (WaitFor (() => entries.GetNumberOfItems (0) == 2 ? entries : null));

			manage = OpenManageContacts (pane);
			DeleteLists (manage.ChildViewControllers.OfType<DYMOContactsViewController> ().Single ());
			MainThread.Invoke (() => manage.View.Window.PerformClose (null));
			Quit (thread, window);
		}

		/// <summary>The QR code's business card pane: a first name typed there goes into the card; its insert contact menu's
		/// Google and Outlook items sign in and open the contact selection dialog with that service's contacts, and the
		/// contact chosen and imported fills the card.</summary>
		[Fact]
		public void TheBusinessCardPaneInsertsAGoogleOrOutlookContact ()
		{
			TestServers.Start ();
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			AddObject (page, EditPropertiesLoc.ObjectQRCode);
			var pane = Assert.IsType<QRCodeObjectController> (PropertyPane (page));
			var types = Outlet<QRTypeComboBox> (pane, "_qrTypeComboBox");
			Choose (types.PopUpMenu.Items [types.Items.IndexOf (EQRCodeType.VCard)]);
			var card = Assert.IsType<QRVCardEntryViewController> (ShownPage (pane));
			MainThread.Invoke (() => Outlet<DYMOTextField> (card, "_firstNameTextField").TypeText ("Ann"));
			Assert.Equal ("Ann", ((dynamic)card.ViewModel.DataHolder).FirstName);

			void Insert (int item, int row)
			{
				MainThread.Invoke (() => Outlet<DYMOButton> (card, "_insertContactButton").PerformClick (null));
				MainThread.Invoke (() => Outlet<NSMenu> (card, "_contactSelectionMenu").Items [item].PerformClick ());
				// The dialog opens once the service's contacts are asked for (signing in first), which takes a while.
				var selection = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as ContactSelectionViewController, 30);
				Assert.NotNull (selection);
				var table = Outlet<NSTableView> (selection, "_tableView");
				var radio = WaitFor (() => table.Subviews.OfType<RadioButtonTableCellView> ().FirstOrDefault (c => c.Row == row), 30);
				MainThread.Invoke (() => radio.Subviews.OfType<DYMORadioButton> ().Single ().PerformClick (null));
				MainThread.Invoke (() => Outlet<DYMOButton> (selection, "_importButton").PerformClick (null));
				Assert.Same (window, WaitFor (() => NSApplication.SharedApplication.KeyWindow == window ? window : null));
			}
			string Field (string name) => WaitFor (() => Outlet<DYMOTextField> (card, name)).StringValue;

			Assert.Equal (DYMO.DCDesktop.Mac.Localization.EditPropertiesLoc.Google, Outlet<NSMenu> (card, "_contactSelectionMenu").Items [0].Title);
			Insert (0, 0);
			Assert.NotNull (WaitFor (() => Field ("_lastNameTextField") == "Lee" ? card : null));
			Assert.Equal ("Ann", Field ("_firstNameTextField"));
			Assert.Equal ("Lee Design", Field ("_companyTextField"));
			Assert.StartsWith ("1 Main Street", Field ("_addressTextField"));
			Assert.Equal ("ann.lee@example.com", Field ("_emailTextField"));

			Insert (1, 1);
			Assert.NotNull (WaitFor (() => Field ("_lastNameTextField") == "Stone" ? card : null));
			Assert.Equal ("Owner", Field ("_titleTextField"));
			Assert.Equal ("555-0142", Field ("_phoneNumberTextField"));
			Quit (thread, window);
		}

		/// <summary>Fix addresses sends each selected entry to the address server (the replacement, answering the
		/// address as the postal service writes it): the entry is stored with the corrected address and counted as fixed.</summary>
		[Fact]
		public async Task FixAddressesStoresTheCorrectedAddress ()
		{
			TestServers.Start ();
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var page = (LabelDesignViewController)ShownPage (main);
			AddObject (page, EditPropertiesLoc.ObjectAddress);
			var pane = Assert.IsType<AddressObjectController> (PropertyPane (page));
			MainThread.Invoke (() => Outlet<DYMOButton> (pane, "_manageContactsButton").PerformClick (null));
			var manage = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as ManageContactsViewController);
			var dymo = manage.ChildViewControllers.OfType<DYMOContactsViewController> ().Single ();
			var vm = dymo.ViewModel;
			var list = ChooseNewList (dymo);
			MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_newEntryButton").PerformClick (null));
			MainThread.Invoke (() => Outlet<NSTextField> (dymo, "_newEntryTextField").TypeText ("Ann Lee\n1 Main Street\nAnytown, NY 12345"));
			MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_addToListButton").PerformClick (null));
			var entry = WaitFor (() => vm.Entries.FirstOrDefault ());
			MainThread.Invoke (() => Outlet<NSCollectionView> (dymo, "_addressesCollectionView").UserSelect (NSIndexPath.Create (0, 0)));

			MainThread.Invoke (() => Outlet<DYMOButton> (dymo, "_fixAddressesButton").PerformClick (null));
			Assert.NotNull (WaitFor (() => vm.FixedCount + vm.ErrorCount > 0 && !vm.IsFixing ? vm : null));
			Assert.Equal (1, vm.FixedCount);
			Assert.Equal ("Ann Lee\n1 MAIN ST" + Environment.NewLine + "ANYTOWN, NY 12345-4554", entry.RawData);
			Assert.Contains (await AddressBookDB.Instance.GetEntriesForList (list), e => e.RawData == entry.RawData && e.Fixed);

			DeleteLists (dymo);
			Assert.DoesNotContain (await AddressBookDB.Instance.GetLists (), l => l.ID == list.ID);
			MainThread.Invoke (() => manage.View.Window.PerformClose (null));
			MainThread.Invoke (() => window.PerformClose (null));
			var dialog = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as YesNoCancelMessageBoxViewController);
			MainThread.Invoke (() => dialog.View.Subviews.OfType<DYMOButton> ().Single (b => b.Text == DialogLoc.DontSave).PerformClick (null));
			Assert.True (thread.Join (5000));
		}
	}
}
