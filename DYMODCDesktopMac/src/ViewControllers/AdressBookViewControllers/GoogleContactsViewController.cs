/*
 * Shows a cloud contact list in a collection view where the user can search, select contacts and
 * run an address-fixing command on the selection. Initialize creates one shared data source.
 * SetControlProperties styles the controls and subscribes to view-model and search events.
 * InitializeBindings wires view-model counts and flags to labels, the checkbox and the fix button.
 * UpdateDataSource copies the view model's filtered and selected contacts into the source and
 * reloads the view; it runs on appear, when the contacts collection changes and when the search
 * text changes. While IsFixing is true, the bound IsInFixingAddress disables search, select-all
 * and the source, and collection selection changes are ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using AppKit;
using DYMO.AddressBook;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.Application.Mac.ViewControllers;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.DCDesktop.Mac.Layouts;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;

using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.AdressBookViewControllers
{
	/// <summary>
	/// Exposes the class to the Objective-C runtime under this name so a nib can create it.
	/// </summary>
	[Register ("GoogleContactsViewController")]
	public class GoogleContactsViewController : BaseVMNoNewViewController<CloudContactsViewModel>
	{
		#region Data members
		/// <summary>
		/// Shared by every refresh: its Items and SelectedEntries are replaced on each
		/// UpdateDataSource call rather than edited in place.
		/// </summary>
		private AddressItemCollectionViewDataSource source;

		/// <summary>
		/// Backing field for IsInFixingAddress, written by the IsFixing binding.
		/// </summary>
		private bool _isInFixingAddress;
		#endregion

        #region Constructors

        /// <summary>
        /// Every constructor calls Initialize, so source exists before any binding or event can
        /// reach it.
        /// </summary>
        public GoogleContactsViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		/// <summary>
		/// Used when the controller is loaded from an archive.
		/// </summary>
		[Export("initWithCoder:")]
		public GoogleContactsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Loads the "GoogleContactsView" nib from the main bundle.
		/// </summary>
		public GoogleContactsViewController() : base ("GoogleContactsView", NSBundle.MainBundle)
		{
			Initialize();
		}

		/// <summary>
		/// Hooks the source's count and item-selection events to this controller; items cannot be
		/// edited, and entries are grouped.
		/// </summary>
		void Initialize()
		{
			source = new AddressItemCollectionViewDataSource();
			source.NumberOfItemsChanged += Source_NumberOfItemsChanged;
			source.SelectedItemChanged += Source_SelectedItemChanged;
			source.EnableEditing = false;
			source.EnableGrouping = true;
		}
		#endregion

		#region Properties
        /// <summary>
        /// The setter calls UpdatePopupScreenEnable on every assignment, even when the value is
        /// unchanged, so each write causes a reload.
        /// </summary>
        public bool IsInFixingAddress
        {
            get
            {
				return _isInFixingAddress;
            }
            set
            {
                _isInFixingAddress = value;
				UpdatePopupScreenEnable(value);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Items are 600 by 70 points with 2 points between them and no section inset.
        /// </summary>
        protected override void SetControlProperties()
		{
			var itemLayout = _contactsCollectionview.CollectionViewLayout as CollectionViewExpandableLayout;
			itemLayout.SectionInset = new NSEdgeInsets();
			itemLayout.ItemSize = new CoreGraphics.CGSize (600, 70);
			itemLayout.MinimumInteritemSpacing = 2;
			_searchTextField.BackgroundColor = UIColors.UIMain;
			_searchTextField.TextColor = UIColors.TextColor;
			_searchTextField.PlaceholderString = ManageContactsLoc.Search;
			_selectAllCheckBox.Text = ManageContactsLoc.SelectAll;
			_selectAllCheckBox.IsChecked = false;
			_numContactsLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Body);
			_numSelectedLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Body);
			_fixAddressButton.Style = DYMOButton.EDYMOButtonStyle.Secondary;
			_fixAddressButton.Text = ManageContactsLoc.FixAddresses;
			_fixAddressButton.Image = NSImage.ImageNamed("group-7");
			_fixAddressButton.ImagePosition = NSCellImagePosition.ImageLeft;
			// A change to the contacts collection rebuilds the source and updates select-all
			// visibility and fix button state.
			ViewModel.ContactsCollectionChanged += ViewModel_ContactsCollectionChanged;
			_searchTextField.Changed += _searchTextField_Changed;
		}

		protected override void InitializeBindings ()
		{
			ClearBindings();
			// Selecting an item in the collection toggles that contact's selection in the view
			// model.
			var contactsCollDelegate = new CollectionViewChangedDelegate();
			contactsCollDelegate.SelectionChanged += ContactsCollectionDelegate_SelectionChanged;
			_contactsCollectionview.Delegate = contactsCollDelegate;
			// Item views are created from the "AddressBookEntryViewItem" nib under the
			// "addressBookEntryItem" identifier.
			_contactsCollectionview.RegisterNib(new NSNib("AddressBookEntryViewItem", NSBundle.MainBundle), "addressBookEntryItem");
			// Two-way: ticking the checkbox raises IsCheckedChanged, which writes back to
			// SelectAll.
			Bindings.Add (Binding<bool>.Create ()
								 .FromSource (ViewModel, nameof(ViewModel.SelectAll))
								 .ToDestination (_selectAllCheckBox, nameof(_selectAllCheckBox.IsChecked))
								 .OnDestinationEvent (_selectAllCheckBox, nameof(_selectAllCheckBox.IsCheckedChanged))
								 .Bind());
			// The count is formatted into the localized text, for example a count of 5 is passed
			// to the NumContacts format.
			Bindings.Add (Binding<string>.Create ()
								 .FromSource (ViewModel, nameof(ViewModel.ContactsCount))
								 .ToDestination (_numContactsLabel, nameof(_numContactsLabel.StringValue))
								 .WithConverter (new IntToStringFormatConverter (ManageContactsLoc.NumContacts))
								 .OneWay()
								 .Bind());
			Bindings.Add (Binding<string>.Create ()
								 .FromSource (ViewModel, nameof(ViewModel.SelectedCount))
								 .ToDestination (_numSelectedLabel, nameof(_numSelectedLabel.StringValue))
								 .WithConverter (new IntToStringFormatConverter (ManageContactsLoc.NumSelected))
								 .OneWay()
								 .Bind());
			// The inverse converter shows the fixing box while IsFixing is true; it also receives
			// the spinner.
			Bindings.Add (Binding<bool>.Create ()
								 .FromSource (ViewModel, nameof(ViewModel.IsFixing))
                                 .ToDestination(_fixingAddressBox, nameof(_fixingAddressBox.Hidden))
                                 .WithConverter (new InverseBoolConverterWithSpinner (_fixingSpinner))
								 .OneWay ()
								 .Bind());
			// Uses SelectedCount as the number of addresses being fixed.
			Bindings.Add (Binding<string>.Create ()
								 .FromSource (ViewModel, nameof(ViewModel.SelectedCount))
								 .ToDestination (_fixingAddressLabel, nameof(_fixingAddressLabel.StringValue))
								 .WithConverter (new IntToStringFormatConverter (ManageContactsLoc.FixingAddresses))
								 .OneWay()
								 .Bind());
			Bindings.Add (Binding<string>.Create ()
								 .FromSource (ViewModel, nameof(ViewModel.FixedCount))
								 .ToDestination (_fixedCountLabel, nameof(_fixedCountLabel.StringValue))
								 .WithConverter (new IntToStringFormatConverter (ManageContactsLoc.NumFixed))
								 .OneWay()
								 .Bind());
			Bindings.Add (Binding<string>.Create ()
								 .FromSource (ViewModel, nameof(ViewModel.ErrorCount))
								 .ToDestination (_unableToFixLabel, nameof(_unableToFixLabel.StringValue))
								 .WithConverter (new IntToStringFormatConverter (ManageContactsLoc.NumError))
								 .OneWay()
								 .Bind());
			// Makes the IsInFixingAddress setter lock or unlock the controls whenever IsFixing
			// changes.
			Bindings.Add (Binding<bool>.Create()
								 .FromSource (ViewModel, nameof(ViewModel.IsFixing))
								 .ToDestination (this, nameof(IsInFixingAddress))
								 .OneWay ()
								 .Bind ());
            Bindings.Add (CommandBinding.Create()
							              .WhenButtonPressed(_fixAddressButton)
                                          .Execute(ViewModel.FixAddressesCommand)
                                          .Bind());
		}
		
		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			// Rebuilds the list each time the view appears, so it reflects any change made while
			// the view was hidden.
			UpdateDataSource();
		}

		void UpdateDataSource()
        {
            // When Contacts is null, nothing changes and the view keeps its previous items.
            if (ViewModel.Contacts != null)
            {
                // These collections are copies, so later changes to the view-model lists appear
                // only after the next call.
                source.Items = new ObservableCollection<AddressListEntry>(ViewModel.FilteredContacts);
                // Each selected contact is cast to AddressListEntry so it can be compared with the
                // items.
                source.SelectedEntries = new ObservableCollection<AddressListEntry>(ViewModel.SelectedContacts.Select(s => (AddressListEntry)s));
                _contactsCollectionview.DataSource = source;
                _contactsCollectionview.ReloadData();
				// With 12 filtered items, the checkbox text is SelectAllWithCount formatted with
				// 12.
				_selectAllCheckBox.Text = string.Format(ManageContactsLoc.SelectAllWithCount, source.Items.Count);
            }
		}

		/// <summary>
		/// When value is true, it disables search, select-all and the source, then reassigns and
		/// reloads so the item views pick up the new Enable state.
		/// </summary>
		private void UpdatePopupScreenEnable(bool value)
		{
            _searchTextField.Enabled = !value;
            _selectAllCheckBox.Enabled = !value;
			source.Enable = !value;
			_contactsCollectionview.DataSource = source;
			_contactsCollectionview.ReloadData();
		}
		#endregion

		void ViewModel_ContactsCollectionChanged(object sender, EventArgs e)
		{
			UpdateDataSource();
			// Only this handler sets the fix button's enabled state: it needs at least one
			// selected contact.
			_selectAllCheckBox.Hidden = ViewModel.ContactsCount <= 0;
			_fixAddressButton.Enabled = ViewModel.SelectedCount > 0;
		}
        #region Event Handlers
        void ContactsCollectionDelegate_SelectionChanged(object sender, EventArgs e)
		{
			// Clicks during a fix are ignored, so the selection stays fixed while the command
			// runs.
			if (IsInFixingAddress == true)
			{
				return;
			}
			var selected = _contactsCollectionview.SelectionIndexPaths;
			if (selected.Count > 0)
			{
				// Only the first selected index path is used. Selecting a contact that is already
				// selected removes it: the method adds a contact when it is absent and removes it
				// when it is present.
				var path = selected.First() as NSIndexPath;
				// The item index is looked up in FilteredContacts, the list the collection shows.
				var selectedItem = ViewModel.FilteredContacts.ElementAt((int)path.Item);
				if (selectedItem != null)
				{
					if (ViewModel.SelectedContacts.Contains(selectedItem) == false)
					{
						ViewModel.SelectedContacts.Add(selectedItem);
					}
					else
					{
						ViewModel.SelectedContacts.Remove(selectedItem);
					}
				}
			}
		}

		/// <summary>
		/// Raised by an item view's own selection control. The sender's Index is looked up in
		/// FilteredContacts and toggled the same way.
		/// </summary>
		void Source_SelectedItemChanged(object sender, EventArgs e)
		{
			// Unlike the collection delegate handler, this one does not check IsInFixingAddress.
			var item = sender as AddressBookEntryViewItem;
			var itemModel = ViewModel.FilteredContacts.ElementAt (item.Index);
			if (itemModel != null)
			{
				if (ViewModel.SelectedContacts.Contains(itemModel) == false)
				{
					ViewModel.SelectedContacts.Add(itemModel);
				}
				else
				{
					ViewModel.SelectedContacts.Remove(itemModel);
				}
			}
		}

		void Source_NumberOfItemsChanged(object sender, nint count)
		{
			// Hides select-all when the source reports zero items.
			_selectAllCheckBox.Hidden = count == 0;
		}

		void _searchTextField_Changed(object sender, EventArgs e)
		{
			// SearchText is set before the refresh, because UpdateDataSource reads
			// FilteredContacts right after.
			ViewModel.SearchText = _searchTextField.StringValue;
			UpdateDataSource();
		}
        #endregion

        #region Auto-generated initializations
		/// <summary>
		/// Outlets are connected from the nib and used by all of the methods above.
		/// </summary>
		[Outlet]
		private NSCollectionView _contactsCollectionview { get; set; }

		[Outlet]
		private DYMOButton _fixAddressButton { get; set; }

		[Outlet]
		private NSTextField _fixedCountLabel { get; set; }

		[Outlet]
		private NSBox _fixingAddressBox { get; set; }

		[Outlet]
		private NSTextField _fixingAddressLabel { get; set; }

		[Outlet]
		private DYMOSpinner _fixingSpinner { get; set; }

		[Outlet]
		private NSTextField _numContactsLabel { get; set; }

		[Outlet]
		private NSTextField _numSelectedLabel { get; set; }

		[Outlet]
		private NSTextField _searchTextField { get; set; }

		[Outlet]
		private DYMOCheckBox _selectAllCheckBox { get; set; }

		[Outlet]
		private NSTextField _unableToFixLabel { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null; the null checks let it run when an
        /// outlet was never connected or was already released.
        /// </summary>
        void ReleaseDesignerOutlets()
		{
			if (_contactsCollectionview != null)
			{
				_contactsCollectionview.Dispose();
				_contactsCollectionview = null;
			}
			if (_fixAddressButton != null)
			{
				_fixAddressButton.Dispose();
				_fixAddressButton = null;
			}
			if (_numContactsLabel != null)
			{
				_numContactsLabel.Dispose();
				_numContactsLabel = null;
			}
			if (_numSelectedLabel != null)
			{
				_numSelectedLabel.Dispose();
				_numSelectedLabel = null;
			}
			if (_searchTextField != null)
			{
				_searchTextField.Dispose();
				_searchTextField = null;
			}
			if (_selectAllCheckBox != null)
			{
				_selectAllCheckBox.Dispose();
				_selectAllCheckBox = null;
			}
			if (_fixingAddressBox != null)
			{
				_fixingAddressBox.Dispose();
				_fixingAddressBox = null;
			}
			if (_fixingAddressLabel != null)
			{
				_fixingAddressLabel.Dispose();
				_fixingAddressLabel = null;
			}
			if (_fixedCountLabel != null)
			{
				_fixedCountLabel.Dispose();
				_fixedCountLabel = null;
			}
			if (_unableToFixLabel != null)
			{
				_unableToFixLabel.Dispose();
				_unableToFixLabel = null;
			}
			if (_fixingSpinner != null)
			{
				_fixingSpinner.Dispose();
				_fixingSpinner = null;
			}
		}
		#endregion
	}
}
