using System.Linq;
using AppKit;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.AdressBookViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers;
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
