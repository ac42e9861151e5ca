/*
 * Shows a view model's contacts in a grouped, non-editable collection view, with search, selection
 * and an address-fixing command. Contacts flow from ViewModel.FilteredContacts and
 * SelectedContacts into the data source, which UpdateDataSource rebuilds when the view appears,
 * when the search text changes, or when the view model raises ContactsCollectionChanged. Bindings
 * push counts and the fixing state into labels. IsFixing also drives IsInFixingAddress, which
 * locks search, select-all and the items while fixing runs. Both selection handlers toggle a
 * contact in SelectedContacts by its position in FilteredContacts, so the displayed order must
 * match that list.
 */
using System;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Views;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.DCDesktop.Mac.Layouts;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using DYMO.CrossPlatform.Common.MVVM;
using CoreGraphics;
using System.Collections.ObjectModel;
using System.Linq;

namespace DYMO.DCDesktop.Mac.ViewControllers.AdressBookViewControllers
{
	[Register("OutlookContactsViewController")]
	public class OutlookContactsViewController : BaseVMNoNewViewController<CloudContactsViewModel>
	{
		#region Private

		/// <summary>
		/// The one data source, created in Initialize and handed back to the collection view on
		/// each refresh. Its Items and SelectedEntries are replaced with fresh copies rather than
		/// edited in place.
		/// </summary>
		private AddressItemCollectionViewDataSource source;
		/// <summary>
		/// Backing field for IsInFixingAddress. Write it through the property so that the controls'
		/// enabled state follows it.
		/// </summary>
		bool _isInFixingAddress;

		#endregion

		#region Controls

		[Outlet]
		private NSCollectionView _contactsCollectionView { get; set; }

		[Outlet]
		private NSTextField _contactsCountLabel { get; set; }

		[Outlet]
		private NSTextField _contactsSelectedLabel { get; set; }

		[Outlet]
		private DYMOButton _fixAddressButton { get; set; }

		[Outlet]
		private NSTextField _fixedCountLabel { get; set; }

		[Outlet]
		private NSTextField _fixingAddressLabel { get; set; }

		[Outlet]
		private NSBox _fixingAdressBox { get; set; }

		[Outlet]
		private DYMOSpinner _fixingSpinner { get; set; }

		[Outlet]
		private NSTextField _searchTextField { get; set; }

		[Outlet]
		private DYMOCheckBox _selectAllCheckBox { get; set; }

		[Outlet]
		private NSTextField _unableToFixCountLabel { get; set; }

		#endregion

		#region Contructors

		public OutlookContactsViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public OutlookContactsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public OutlookContactsViewController() : base("OutlookContactsView", NSBundle.MainBundle)
		{
			Initialize();
		}

		/// <summary>
		/// Every constructor calls this, so source and its event handlers exist whether the
		/// controller comes from a handle, a coder or the named nib.
		/// </summary>
		void Initialize()
		{
			source = new AddressItemCollectionViewDataSource();
			source.NumberOfItemsChanged += Source_NumberOfItemsChanged;
			source.SelectedItemChanged += Source_SelectCheckboxItemChanged;
			source.EnableEditing = false;
			source.EnableGrouping = true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Set by the IsFixing binding. The setter calls UpdatePopupScreenEnable even when the
		/// value is unchanged, so each write reloads the collection view.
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
		#region Base Methods

		protected override void SetControlProperties()
		{
			// The nib must supply a CollectionViewExpandableLayout. Any other layout makes the
			// as-cast yield null, and the next line throws.
			var flowLayout = (_contactsCollectionView.CollectionViewLayout as CollectionViewExpandableLayout);
			flowLayout.SectionInset = new NSEdgeInsets();
			flowLayout.ItemSize = new CGSize(600, 70);
			flowLayout.MinimumInteritemSpacing = 2f;

			_searchTextField.BackgroundColor = UIColors.UIMain;
			_searchTextField.TextColor = UIColors.TextColor;
			_searchTextField.PlaceholderString = ManageContactsLoc.Search;

			_selectAllCheckBox.Text = ManageContactsLoc.SelectAll;
			_selectAllCheckBox.IsChecked = false;

			_contactsCountLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Body);
			_contactsSelectedLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Body);

			_fixAddressButton.Style = DYMOButton.EDYMOButtonStyle.Secondary;
			_fixAddressButton.Text = ManageContactsLoc.FixAddresses;
			_fixAddressButton.Image = NSImage.ImageNamed("group-7");
			_fixAddressButton.ImagePosition = NSCellImagePosition.ImageLeft;

			// From here on, changes to the view model and typing in the search field both lead to
			// UpdateDataSource.
			ViewModel.ContactsCollectionChanged += ViewModel_ContactsCollectionChanged;
			_searchTextField.Changed += _searchTextField_Changed;
		}

		protected override void InitializeBindings()
		{
			ClearBindings();

			// The delegate's SelectionChanged event feeds
			// ContactsCollectionDelegate_SelectionChanged, which turns clicks into selection
			// toggles.
			var collectionViewChangedDelegate = new CollectionViewChangedDelegate();
			collectionViewChangedDelegate.SelectionChanged += ContactsCollectionDelegate_SelectionChanged;
			_contactsCollectionView.Delegate = collectionViewChangedDelegate;

			_contactsCollectionView.RegisterNib(new NSNib("AddressBookEntryViewItem", NSBundle.MainBundle), "addressBookEntryItem");

			// This binding runs both ways: SelectAll sets the checkbox, and IsCheckedChanged
			// writes the checkbox state back to the view model.
			Bindings.Add(Binding<bool>.Create()
								   .FromSource(ViewModel, nameof(ViewModel.SelectAll))
								   .ToDestination(_selectAllCheckBox, nameof(_selectAllCheckBox.IsChecked))
								   .OnDestinationEvent(_selectAllCheckBox, nameof(_selectAllCheckBox.IsCheckedChanged))
								   .Bind());
			Bindings.Add(Binding<string>.Create()
								 .FromSource(ViewModel, nameof(ViewModel.ContactsCount))
								 .ToDestination(_contactsCountLabel, nameof(NSTextField.StringValue))
								 .WithConverter(new IntToStringFormatConverter(ManageContactsLoc.NumContacts))
								 .OneWay()
								 .Bind());
			Bindings.Add(Binding<string>.Create()
								 .FromSource(ViewModel, nameof(ViewModel.SelectedCount))
								 .ToDestination(_contactsSelectedLabel, nameof(NSTextField.StringValue))
								 .WithConverter(new IntToStringFormatConverter(ManageContactsLoc.NumSelected))
								 .OneWay()
								 .Bind());
			// The converter inverts the flag, so IsFixing true gives Hidden false and the progress
			// box shows. The converter also receives the spinner.
			Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, nameof(ViewModel.IsFixing))
									 .ToDestination(_fixingAdressBox, nameof(_fixingAdressBox.Hidden))
									 .WithConverter(new InverseBoolConverterWithSpinner(_fixingSpinner))
									 .OneWay()
				  .Bind());
			// The fixing message is formatted from SelectedCount, the number of contacts being
			// fixed.
			Bindings.Add(Binding<string>.Create()
								 .FromSource(ViewModel, nameof(ViewModel.SelectedCount))
								 .ToDestination(_fixingAddressLabel, nameof(_fixingAddressLabel.StringValue))
								 .WithConverter(new IntToStringFormatConverter(ManageContactsLoc.FixingAddresses))
								 .OneWay()
								 .Bind());
			Bindings.Add(Binding<string>.Create().FromSource(ViewModel, nameof(ViewModel.FixedCount))
										.ToDestination(_fixedCountLabel, nameof(_fixedCountLabel.StringValue))
									  .WithConverter(new IntToStringFormatConverter(ManageContactsLoc.NumFixed))
										.OneWay()
										.Bind());
			Bindings.Add(Binding<string>.Create()
										.FromSource(ViewModel, nameof(ViewModel.ErrorCount))
										.ToDestination(_unableToFixCountLabel, nameof(_unableToFixCountLabel.StringValue))
										.WithConverter(new IntToStringFormatConverter(ManageContactsLoc.NumError))
										.OneWay()
										.Bind());

			// Binding to this controller's own property is what makes a change in the fixing state
			// lock or unlock the controls.
			Bindings.Add(Binding<bool>.Create()
				.FromSource(ViewModel, nameof(ViewModel.IsFixing))
				.ToDestination(this, nameof(IsInFixingAddress))
				.OneWay()
				.Bind());

			Bindings.Add(CommandBinding.Create()
				.WhenButtonPressed(_fixAddressButton)
				.Execute(ViewModel.FixAddressesCommand)
				.Bind());
		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			// Rebuilt on every appearance, because the data source holds copies that may be out of
			// date.
			UpdateDataSource();
		}

		/// <summary>
		/// The guard checks Contacts, but the method copies FilteredContacts and SelectedContacts.
		/// The copies are snapshots, so later changes to the view model's lists show only after the
		/// next call. For example, with 12 filtered contacts the select-all text is formatted with
		/// 12.
		/// </summary>
		void UpdateDataSource()
		{
			if (ViewModel.Contacts != null)
			{
				source.Items = new ObservableCollection<AddressBook.AddressListEntry>(ViewModel.FilteredContacts);
				source.SelectedEntries = new ObservableCollection<AddressBook.AddressListEntry>(ViewModel.SelectedContacts.Select(s => (AddressBook.AddressListEntry)s));
				_contactsCollectionView.DataSource = source;
				_contactsCollectionView.ReloadData();
				_selectAllCheckBox.Text = string.Format(ManageContactsLoc.SelectAllWithCount, source.Items.Count);
			}
		}

		/// <summary>
		/// DataSource is reassigned and reloaded so that every visible item redraws with the new
		/// Enable flag.
		/// </summary>
		void UpdatePopupScreenEnable(bool value)
		{
			_searchTextField.Enabled = !value;
			_selectAllCheckBox.Enabled = !value;
			source.Enable = !value;
			_contactsCollectionView.DataSource = source;
			_contactsCollectionView.ReloadData();
		}

		#endregion

		#region Events

		void ViewModel_ContactsCollectionChanged(object sender, EventArgs e)
		{
			UpdateDataSource();
			// Select-all is hidden when there are no contacts, and Fix Addresses is enabled only
			// when at least one contact is selected. These states update only when this event
			// fires.
			_selectAllCheckBox.Hidden = ViewModel.ContactsCount <= 0;
			_fixAddressButton.Enabled = ViewModel.SelectedCount > 0;
		}

		void ContactsCollectionDelegate_SelectionChanged(object sender, EventArgs e)
		{
			// Clicks are ignored while fixing runs, so the selection cannot change mid-operation.
			if (IsInFixingAddress)
				return;

			var selectedItems = _contactsCollectionView.SelectionIndexPaths;
			if (selectedItems.Count > 0)
			{
				// Only the first selected index path counts. Its Item is used directly as an index
				// into FilteredContacts, without its section. ElementAt throws if the index is out
				// of range.
				var indexPath = (selectedItems.First() as NSIndexPath);
				var selectedItem = ViewModel.FilteredContacts.ElementAt((int)indexPath.Item);
				if (selectedItem != null)
				{
					// This toggles, so clicking a contact that is already selected deselects it.
					if (!ViewModel.SelectedContacts.Contains(selectedItem))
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

		void Source_SelectCheckboxItemChanged(object sender, EventArgs e)
		{
			// The sender must be an AddressBookEntryViewItem. Its Index picks the contact from
			// FilteredContacts, the same way as in the click handler.
			var item = (sender as AddressBookEntryViewItem);
			var selectedItem = ViewModel.FilteredContacts.ElementAt((int)item.Index);
			if (selectedItem != null)
			{
				if (!ViewModel.SelectedContacts.Contains(selectedItem))
				{
					ViewModel.SelectedContacts.Add(selectedItem);
				}
				else
				{
					ViewModel.SelectedContacts.Remove(selectedItem);
				}
			}
			// The data source's selection snapshot is rebuilt and reloaded so that the item
			// checkboxes match SelectedContacts.
			source.SelectedEntries = new ObservableCollection<AddressBook.AddressListEntry>(ViewModel.SelectedContacts.Select(s => (AddressBook.AddressListEntry)s));
			_contactsCollectionView.ReloadData();
		}

		void Source_NumberOfItemsChanged(object sender, nint count)
		{
			// The count comes from the data source, so select-all hides when the listed items drop
			// to zero.
			_selectAllCheckBox.Hidden = count == 0;
		}

		void _searchTextField_Changed(object sender, EventArgs e)
		{
			// The view model gets the new text first, so UpdateDataSource reads FilteredContacts
			// after the filter has changed.
			ViewModel.SearchText = _searchTextField.StringValue;
			UpdateDataSource();
		}

		/// <summary>
		/// Disposes each outlet and sets it to null. The null checks make a repeated call do
		/// nothing.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (_contactsCollectionView != null)
			{
				_contactsCollectionView.Dispose();
				_contactsCollectionView = null;
			}

			if (_fixAddressButton != null)
			{
				_fixAddressButton.Dispose();
				_fixAddressButton = null;
			}

			if (_selectAllCheckBox != null)
			{
				_selectAllCheckBox.Dispose();
				_selectAllCheckBox = null;
			}

			if (_searchTextField != null)
			{
				_searchTextField.Dispose();
				_searchTextField = null;
			}

			if (_contactsCountLabel != null)
			{
				_contactsCountLabel.Dispose();
				_contactsCountLabel = null;
			}

			if (_contactsSelectedLabel != null)
			{
				_contactsSelectedLabel.Dispose();
				_contactsSelectedLabel = null;
			}

			if (_fixingAdressBox != null)
			{
				_fixingAdressBox.Dispose();
				_fixingAdressBox = null;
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

			if (_unableToFixCountLabel != null)
			{
				_unableToFixCountLabel.Dispose();
				_unableToFixCountLabel = null;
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
