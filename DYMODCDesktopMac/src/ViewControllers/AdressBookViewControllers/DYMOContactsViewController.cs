/*
 * Runs an address-book contacts screen that shows the entries of one address list, lets the user
 * select, add, delete and fix entries, and lets them rename or delete lists. The constructors
 * create a single editable, grouped collection-view data source. SetControlProperties styles the
 * outlets and subscribes to view-model events, and InitializeBindings connects view-model
 * properties and commands to the controls. Entries flow from the view model's FilteredEntries,
 * sorted by RawData, into the data source, which is rebuilt whenever the view appears, the search
 * text changes or the view model reports a collection change. The selection lives in the view
 * model's SelectedEntries, which clicks toggle and the data source reads. While IsFixing is true,
 * search, select-all and the data source are disabled.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Foundation;
using AppKit;
using CoreGraphics;

using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.Application.Mac.ViewControllers;

using DYMO.AddressBook;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.DCDesktop.Mac.Layouts;
using DYMO.DCDesktop.Mac.Views;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.Converters;

namespace DYMO.DCDesktop.Mac.ViewControllers.AdressBookViewControllers
{
  /// <summary>
  /// Registers the class with the Objective-C runtime under this name, so a nib or storyboard can
  /// create it by that name.
  /// </summary>
  [Register("DYMOContactsViewController")]
  public class DYMOContactsViewController : BaseVMNoNewViewController<DymoContactViewModel>
  {
    /// <summary>
    /// A single data source instance is kept for the controller's lifetime. UpdateDataSource
    /// replaces its Items rather than the object, so the event handlers attached in Initialize stay
    /// connected.
    /// </summary>
    private AddressItemCollectionViewDataSource source;

    /// <summary>
    /// Written only through the IsInFixingAddress setter, so the enabled state of the search field,
    /// the select-all box and the data source follows it.
    /// </summary>
    private bool _isInFixingAddress;

    /// <summary>
    /// Every constructor calls Initialize, so source exists before SetControlProperties,
    /// InitializeBindings or any handler reads it.
    /// </summary>
    public DYMOContactsViewController (IntPtr handle) : base (handle)
    {
      Initialize ();
    }

    /// <summary>
    /// Used when the controller is decoded from an archived nib or storyboard.
    /// </summary>
    [Export ("initWithCoder:")]
    public DYMOContactsViewController (NSCoder coder) : base (coder)
    {
      Initialize ();
    }

    /// <summary>
    /// Loads the "DYMOContactsView" nib from the main bundle.
    /// </summary>
    public DYMOContactsViewController () : base ("DYMOContactsView", NSBundle.MainBundle)
    {
      Initialize ();
    }

    /// <summary>
    /// Creates the data source, hooks its count and selection events, and turns on editing and
    /// grouping before any Items are assigned to it.
    /// </summary>
    private void Initialize ()
    {
      source = new AddressItemCollectionViewDataSource ();
      source.NumberOfItemsChanged += Source_NumberOfItemsChanged;
      source.SelectedItemChanged += Source_SelectedItemChanged;
      source.EnableEditing = true;
      source.EnableGrouping = true;
    }

    /// <summary>
    /// Target of the one-way binding from the view model's IsFixing. The setter calls
    /// UpdatePopupScreenEnable on every write, even when the value is unchanged, so each write
    /// reloads the collection view.
    /// </summary>
    public bool IsInFixingAddress
    {
      get { return _isInFixingAddress; }
      set
      {
        _isInFixingAddress = value;
        UpdatePopupScreenEnable (value);
      }
    }

    /// <summary>
    /// Casts the collection view's layout to CollectionViewExpandableLayout and sets it to no
    /// section insets, items of 600 by 70 points and 2 points between items. The view-model and
    /// text-field events subscribed at the end drive the rest of the controller's refreshes.
    /// </summary>
    protected override void SetControlProperties ()
    {
      CollectionViewExpandableLayout l = _addressesCollectionView.CollectionViewLayout as CollectionViewExpandableLayout;

      l.SectionInset = new NSEdgeInsets (0f, 0f, 0f, 0f);
      l.ItemSize = new CGSize (600f, 70f);
      l.MinimumInteritemSpacing = 2f;

      // When the user types something the value of the label is then reflected on the ViewModel
      MultiLineNSTextFieldDelegate d = new MultiLineNSTextFieldDelegate (5);
      // Besides copying the text into NewEntryAddress, the handler enables the add and cancel
      // buttons only when the text is non-empty and a list is selected.
      d.TextChanged += OnNewEntryAddreessChanged;
      _newEntryTextField.Delegate = d;

      // Fills the combo box directly from Lists. InitializeBindings also calls SetDataSource with
      // the "Name" display property.
      _listComboBox.Items = ViewModel.Lists;
      _listComboBox.RefreshComboBox ();

      _searchTextField.BackgroundColor = UIColors.UIMain;
      _searchTextField.TextColor = UIColors.TextColor;
      _searchTextField.PlaceholderString = Resources.Localization.ManageContactsLoc.Search;

      _editTextField.BackgroundColor = UIColors.UIMain;
      _editTextField.TextColor = UIColors.TextColor;
      _editTextField.Bordered = true;
      _editTextField.WantsLayer = true;

      // The icon carrying this tooltip is visible only while HasListNamingError is true, through
      // the binding in InitializeBindings.
      _imgListNameEditError.ToolTip = Resources.Localization.ManageContactsLoc.DuplicatedListNameError;

      _selectAllCheckBox.Text = Resources.Localization.ManageContactsLoc.SelectAll;

      _contactsCounterLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Body);
      _contactsSelectedLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Body);

      _addToListButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Primary;
      _addToListButton.Text = Resources.Localization.ManageContactsLoc.AddToList;

      _cancelNewEntryButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Secondary;
      _cancelNewEntryButton.Text = Resources.Localization.ManageContactsLoc.Cancel;

      _newEntryButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Secondary;
      _newEntryButton.Text = Resources.Localization.ManageContactsLoc.New;

      _deleteEntryButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Secondary;
      _deleteEntryButton.Text = Resources.Localization.ManageContactsLoc.Delete;

      _fixAddressesButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Secondary;
      _fixAddressesButton.Text = Resources.Localization.ManageContactsLoc.FixAddresses;
      _fixAddressesButton.Image = NSImage.ImageNamed ("group-7");
      _fixAddressesButton.ImagePosition = NSCellImagePosition.ImageLeft;

      _fixingAddressLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Body, UIColors.Transparent);
      _counterFixedLabel.SetLabelStyle (NSTextFieldExtension.EStyles.SmallBody);
      _counterUnableFixLabel.SetLabelStyle (NSTextFieldExtension.EStyles.SmallBody);

      _deleteTitleLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Title);
      _deleteSubtitleLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Body);
      _deleteTitleLabel.StringValue = Resources.Localization.ManageContactsLoc.DeleteSelectedContacts;
      _deleteSubtitleLabel.StringValue = Resources.Localization.ManageContactsLoc.DeleteSelectedContactsMessage;

      _cancelDeleteButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Secondary;
      _cancelDeleteButton.Text = Resources.Localization.ManageContactsLoc.Cancel;
      _confirmDeleteButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Primary;
      _confirmDeleteButton.Text = Resources.Localization.ManageContactsLoc.Delete;

      _deleteListLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Title);
      _messageDeleteListLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Body);
      _cancelDeleteListButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Secondary;
      _cancelDeleteListButton.Text = Resources.Localization.ManageContactsLoc.Cancel;
      _deleteListButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Primary;
      _deleteListButton.Text = Resources.Localization.ManageContactsLoc.Delete;

      // After each collection change, rebuilds the data source and enables the delete and fix
      // buttons only when at least one entry is selected.
      ViewModel.CollectionsHaveChanged += ViewModel_CollectionsHasChanged;

      // Every change to the search text is pushed to the view model, and the collection view is
      // rebuilt from the resulting FilteredEntries.
      _searchTextField.Changed += _searchTextField_Changed;

      // The rename is committed when editing of the list-name field ends, not on each keystroke.
      _editTextField.EditingEnded += _editTextField_EditingEnded;

      // Adding, removing or renaming a list all go to one handler, which rebuilds the combo box
      // from Lists.
      ViewModel.ListAdded += ViewModel_ListModified;
      ViewModel.ListRemoved += ViewModel_ListModified;
      ViewModel.ListNameChanged += ViewModel_ListModified;
    }

    /// <summary>
    /// Calls ClearBindings before adding to Bindings. The collection view's delegate and item nib
    /// are also set here, so selection clicks reach AddressCollectionDelegate_SelectionChanged.
    /// </summary>
    protected override void InitializeBindings ()
    {
      ClearBindings ();

      CollectionViewChangedDelegate d = new CollectionViewChangedDelegate ();
      d.SelectionChanged += AddressCollectionDelegate_SelectionChanged;
      _addressesCollectionView.Delegate = d;
      // Registers the entry item nib under the identifier "addressBookEntryItem" for the
      // collection view.
      _addressesCollectionView.RegisterNib (new NSNib ("AddressBookEntryViewItem", NSBundle.MainBundle), "addressBookEntryItem");

      _listComboBox.SetDataSource ("Name", ViewModel.Lists);

      // While IsDeletingEntry is true, the main buttons are hidden. The same flag, inverted, shows
      // the delete-confirmation box further down, so at any time only one of the two is visible.
      Bindings.Add (
        Binding<bool>
        .Create ()
        .FromSource (ViewModel, "IsDeletingEntry")
        .ToDestination (_mainButtonsBox, "Hidden")
        .OneWay ()
        .Bind ()
      );

      // Two-way binding: the combo box's OnValueChanged event writes the picked list back into
      // SelectedAddressList.
      Bindings.Add (
        Binding<AddressList>
        .Create ()
        .FromSource (ViewModel, "SelectedAddressList")
        .ToDestination (_listComboBox, "SelectedItem")
        .OnDestinationEvent (_listComboBox, nameof (_listComboBox.OnValueChanged))
        .Bind ()
      );

      // Two-way binding on the edit field's Changed event. NullToEmptyStringConverter shows a null
      // name as empty text.
      Bindings.Add (
        Binding<string>
        .Create ()
        .FromSource (ViewModel, "EditableListName")
        .ToDestination (_editTextField, "StringValue")
        .OnDestinationEvent (_editTextField, "Changed")
        .WithConverter (new NullToEmptyStringConverter ())
        .Bind ()
      );

      // The edit field is hidden when IsEditingListName is false, and the next binding hides the
      // combo box when it is true, so the two controls swap places.
      Bindings.Add (
        Binding<bool>
        .Create ()
        .FromSource (ViewModel, "IsEditingListName")
        .ToDestination (_editTextField, "Hidden")
        .WithConverter (new InverseBoolConverter ())
        .OneWay ()
        .Bind ()
      );

      Bindings.Add (
        Binding<bool>
        .Create ()
        .FromSource (ViewModel, "IsEditingListName")
        .ToDestination (_listComboBox, "Hidden")
        .OneWay ()
        .Bind ()
      );

      // With the inverse converter, Hidden equals !HasListNamingError, so the error icon appears
      // only while there is a naming error.
      Bindings.Add (
        Binding<bool>
        .Create ()
        .FromSource (ViewModel, "HasListNamingError")
        .ToDestination (_imgListNameEditError, "Hidden")
        .WithConverter (new InverseBoolConverter ())
        .OneWay ()
        .Bind ()
      );

      // Two-way binding: toggling the checkbox raises IsCheckedChanged and writes SelectAll back
      // to the view model.
      Bindings.Add (
        Binding<bool>
        .Create ()
        .FromSource (ViewModel, "SelectAll")
        .ToDestination (_selectAllCheckBox, "IsChecked")
        .OnDestinationEvent (_selectAllCheckBox, nameof (_selectAllCheckBox.IsCheckedChanged))
        .Bind ()
      );

      // The integer count is formatted with the localized NumContacts pattern. The selected, fixed
      // and error counters below work the same way with their own patterns.
      Bindings.Add (
        Binding<string>
        .Create ()
        .FromSource (ViewModel, "EntriesCount")
        .ToDestination (_contactsCounterLabel, "StringValue")
        .WithConverter (new IntToStringFormatConverter (Resources.Localization.ManageContactsLoc.NumContacts))
        .OneWay ()
        .Bind ()
      );

      Bindings.Add (
        Binding<string>
        .Create ()
        .FromSource (ViewModel, "SelectedCount")
        .ToDestination (_contactsSelectedLabel, "StringValue")
        .WithConverter (new IntToStringFormatConverter (Resources.Localization.ManageContactsLoc.NumSelected))
        .OneWay ()
        .Bind ()
      );

      Bindings.Add (
        Binding<bool>
        .Create ()
        .FromSource (ViewModel, "IsAddingEntry")
        .ToDestination (_newEntryBox, "Hidden")
        .WithConverter (new InverseBoolConverter ())
        .OneWay ()
        .Bind ()
      );

      Bindings.Add (
        Binding<bool>
        .Create ()
        .FromSource (ViewModel, "IsDeletingEntry")
        .ToDestination (_deleteEntriesBox, "Hidden")
        .WithConverter (new InverseBoolConverter ())
        .OneWay ()
        .Bind ()
      );

      // The fixing box is shown only while IsFixing is true. The converter is also given the
      // spinner outlet.
      Bindings.Add (
        Binding<bool>
        .Create ()
        .FromSource (ViewModel, "IsFixing")
        .ToDestination (_fixingAddressBox, "Hidden")
        .WithConverter (new InverseBoolConverterWithSpinner (_dymoSpinner))
        .OneWay ()
        .Bind ()
      );

      // The in-progress label is driven by SelectedCount, not FixedCount, so it reports how many
      // selected entries are being fixed.
      Bindings.Add (
        Binding<string>
        .Create ()
        .FromSource (ViewModel, "SelectedCount")
        .ToDestination (_fixingAddressLabel, "StringValue")
        .WithConverter (new IntToStringFormatConverter (Resources.Localization.ManageContactsLoc.FixingAddresses))
        .OneWay ()
        .Bind ()
      );

      Bindings.Add (
        Binding<string>
        .Create ()
        .FromSource (ViewModel, "FixedCount")
        .ToDestination (_counterFixedLabel, "StringValue")
        .WithConverter (new IntToStringFormatConverter (Resources.Localization.ManageContactsLoc.NumFixed))
        .OneWay ()
        .Bind ()
      );

      Bindings.Add (
        Binding<string>
        .Create ()
        .FromSource (ViewModel, "ErrorCount")
        .ToDestination (_counterUnableFixLabel, "StringValue")
        .WithConverter (new IntToStringFormatConverter (Resources.Localization.ManageContactsLoc.NumError))
        .OneWay ()
        .Bind ()
      );

      // Both delete-list texts are formatted from the selected AddressList by
      // AddressListToStringFormatConverter with their own localized patterns.
      Bindings.Add (
        Binding<string>
        .Create ()
        .FromSource (ViewModel, "SelectedAddressList")
        .ToDestination (_deleteListLabel, "StringValue")
        .WithConverter (new AddressListToStringFormatConverter (Resources.Localization.ManageContactsLoc.DeleteList))
        .OneWay ()
        .Bind ()
      );

      Bindings.Add (
        Binding<string>
        .Create ()
        .FromSource (ViewModel, "SelectedAddressList")
        .ToDestination (_messageDeleteListLabel, "StringValue")
        .WithConverter (new AddressListToStringFormatConverter (Resources.Localization.ManageContactsLoc.DeleteListMessage))
        .OneWay ()
        .Bind ()
      );

      Bindings.Add (
        Binding<bool>
        .Create ()
        .FromSource (ViewModel, "IsDeletingList")
        .ToDestination (_deleteListBox, "Hidden")
        .WithConverter (new InverseBoolConverter ())
        .OneWay ()
        .Bind ()
      );

      // The binding targets this controller's own property, so every IsFixing change runs
      // UpdatePopupScreenEnable.
      Bindings.Add (
        Binding<bool>
        .Create ()
        .FromSource (ViewModel, "IsFixing")
        .ToDestination (this, "IsInFixingAddress")
        .OneWay ()
        .Bind ()
      );

      // _createButton runs EditListCommand, and _deleteButton runs DeleteListCommand, which leads
      // to the IsDeletingList confirmation box.
      Bindings.Add (
        CommandBinding
        .Create ()
        .WhenButtonPressed (_createButton)
        .Execute (ViewModel.EditListCommand)
        .Bind ()
      );

      Bindings.Add (
        CommandBinding
        .Create ()
        .WhenButtonPressed (_deleteButton)
        .Execute (ViewModel.DeleteListCommand)
        .Bind ()
      );

      Bindings.Add (
        CommandBinding
        .Create ()
        .WhenButtonPressed (_addToListButton)
        .Execute (ViewModel.SubmitNewEntryCommand)
        .Bind ()
      );

      // CancelCommand is shared by the new-entry, delete-entries and delete-list cancel buttons,
      // so it has to leave any of those three states.
      Bindings.Add (
        CommandBinding
        .Create ()
        .WhenButtonPressed (_cancelNewEntryButton)
        .Execute (ViewModel.CancelCommand)
        .Bind ()
      );

      Bindings.Add (
        CommandBinding
        .Create ()
        .WhenButtonPressed (_newEntryButton)
        .Execute (ViewModel.NewEntryCommand)
        .Bind ()
      );

      Bindings.Add (
        CommandBinding
        .Create ()
        .WhenButtonPressed (_deleteEntryButton)
        .Execute (ViewModel.DeleteEntryCommand)
        .Bind ()
      );

      Bindings.Add (
        CommandBinding
        .Create ()
        .WhenButtonPressed (_cancelDeleteButton)
        .Execute (ViewModel.CancelCommand)
        .Bind ()
      );

      Bindings.Add (
        CommandBinding
        .Create ()
        .WhenButtonPressed (_confirmDeleteButton)
        .Execute (ViewModel.ConfirmDeleteEntryCommand)
        .Bind ()
      );

      Bindings.Add (
        CommandBinding
        .Create ()
        .WhenButtonPressed (_fixAddressesButton)
        .Execute (ViewModel.FixAddressesCommand)
        .Bind ()
      );

      Bindings.Add (
        CommandBinding
        .Create ()
        .WhenButtonPressed (_cancelDeleteListButton)
        .Execute (ViewModel.CancelCommand)
        .Bind ()
      );

      Bindings.Add (
        CommandBinding
        .Create ()
        .WhenButtonPressed (_deleteListButton)
        .Execute (ViewModel.ConfirmDeleteListCommand)
        .Bind ()
      );
    }

    /// <summary>
    /// Runs each time the view appears. It leaves list-name editing, runs AddListCommand only when
    /// no list is selected and Lists holds exactly 2 items, and then rebuilds the data source. For
    /// example, with 3 lists and none selected, nothing is added.
    /// </summary>
    public override void ViewDidAppear ()
    {
      base.ViewDidAppear ();

      ViewModel.IsEditingListName = false;

      if (ViewModel.SelectedAddressList == null && ViewModel.Lists.Count == 2)
      {
        ViewModel.AddListCommand.Execute (null);
      }

      UpdateDataSource ();
    }

    #region EventHandlerMethod

    /// <summary>
    /// Runs only when Entries is non-null, but it reads FilteredEntries. Each call builds a new
    /// collection sorted ascending by RawData, so the item indexes used in
    /// AddressCollectionDelegate_SelectionChanged follow this sorted order. For example, 4 filtered
    /// entries give a select-all text formatted with 4.
    /// </summary>
    private void UpdateDataSource ()
    {
      if (ViewModel.Entries != null)
      {
        source.Items = new ObservableCollection<AddressListEntry>(ViewModel.FilteredEntries.OrderBy(o => o.RawData));
        source.SelectedEntries = ViewModel.SelectedEntries;
        // The data source is reassigned before ReloadData so the view queries the current Items.
        _addressesCollectionView.DataSource = source;
        _addressesCollectionView.ReloadData ();

        _selectAllCheckBox.Text = string.Format (Resources.Localization.ManageContactsLoc.SelectAllWithCount, source.Items.Count);
      }
    }

    /// <summary>
    /// While value is true, search and select-all are disabled, and the data source's Enable flag
    /// is cleared. Reassigning the source and reloading makes the visible items pick up the flag.
    /// </summary>
    private void UpdatePopupScreenEnable (bool value)
    {
      _searchTextField.Enabled = !value;
      _selectAllCheckBox.Enabled = !value;

      source.Enable = !value;
      _addressesCollectionView.DataSource = source;
      _addressesCollectionView.ReloadData ();
    }

    /// <summary>
    /// For example, with SelectedCount at 0 both the delete and the fix buttons are disabled, and
    /// with 1 or more both are enabled.
    /// </summary>
    private void ViewModel_CollectionsHasChanged (object sender, EventArgs e)
    {
      UpdateDataSource ();
      _deleteEntryButton.Enabled = ViewModel.SelectedCount > 0;
      _fixAddressesButton.Enabled = ViewModel.SelectedCount > 0;
    }

    private void ViewModel_EntriesSelectedChanged (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      UpdateDataSource ();
    }

    /// <summary>
    /// Called on each text change. With an empty address, or with no list selected, both the add
    /// and the cancel buttons are disabled.
    /// </summary>
    private void OnNewEntryAddreessChanged (object sender, EventArgs e)
    {
      ViewModel.NewEntryAddress = _newEntryTextField.StringValue;
      _addToListButton.Enabled = _cancelNewEntryButton.Enabled = ViewModel.SelectedAddressList != null && !string.IsNullOrEmpty (ViewModel.NewEntryAddress);
    }

    /// <summary>
    /// The sender is cast to the item view whose entry was toggled. An entry already in
    /// SelectedEntries is removed, and any other entry is added. The selection is then handed back
    /// to the source and the view reloaded so item states redraw.
    /// </summary>
    private void Source_SelectedItemChanged (object sender, EventArgs e)
    {
      AddressBookEntryViewItem item = sender as AddressBookEntryViewItem;
      if (!ViewModel.SelectedEntries.Contains (item.AddressEntry))
      {
        ViewModel.SelectedEntries.Add (item.AddressEntry);
      }
      else
      {
        ViewModel.SelectedEntries.Remove (item.AddressEntry);
      }

      source.SelectedEntries = ViewModel.SelectedEntries;
      _addressesCollectionView.ReloadData ();
    }

    private void Source_NumberOfItemsChanged (object sender, nint count)
    {
    }

    /// <summary>
    /// Ignored while addresses are being fixed. Otherwise it takes one index path from the
    /// selection set and maps its Item index to a position in source.Items, which must match the
    /// sorted order built by UpdateDataSource. It then toggles that entry's membership in
    /// SelectedEntries, as Source_SelectedItemChanged does, but does not reload.
    /// </summary>
    private void AddressCollectionDelegate_SelectionChanged (object sender, EventArgs e)
    {
      if (IsInFixingAddress)
        return;

      NSSet selectedItems = _addressesCollectionView.SelectionIndexPaths;
      if (selectedItems.Count > 0)
      {
        NSIndexPath item = selectedItems.First () as NSIndexPath;
        AddressListEntry itemSelected = source.Items.ElementAt ((int)item.Item);
        if (itemSelected != null)
        {
          if (!ViewModel.SelectedEntries.Contains (itemSelected))
          {
            ViewModel.SelectedEntries.Add (itemSelected);
          }
          else
          {
            ViewModel.SelectedEntries.Remove (itemSelected);
          }
        }
      }
    }

    /// <summary>
    /// Filtering itself happens in the view model. This handler only sets SearchText and rebuilds
    /// from FilteredEntries.
    /// </summary>
    private void _searchTextField_Changed (object sender, EventArgs e)
    {
      ViewModel.SearchText = _searchTextField.StringValue;
      UpdateDataSource ();
    }

    /// <summary>
    /// Writes the final text and runs ConfirmEditListCommand. It then rebuilds the combo box from
    /// Lists and reapplies SelectedAddressList so the combo shows the current list after its data
    /// source is replaced.
    /// </summary>
    private void _editTextField_EditingEnded (object sender, EventArgs e)
    {
      ViewModel.EditableListName = _editTextField.StringValue;
      ViewModel.ConfirmEditListCommand.Execute (null);

      _listComboBox.SetDataSource ("Name", ViewModel.Lists);
      _listComboBox.SelectedItem = ViewModel.SelectedAddressList;
    }

    /// <summary>
    /// Shared by ListAdded, ListRemoved and ListNameChanged, so any change to the lists rebuilds
    /// the combo box with the "Name" display property.
    /// </summary>
    private void ViewModel_ListModified (object sender, AddressList e)
    {
      _listComboBox.SetDataSource ("Name", ViewModel.Lists);
    }
    #endregion

    #region Outlets

    /// <summary>
    /// Outlets are connected from the nib, so they are only usable once the view has loaded.
    /// SetControlProperties and InitializeBindings dereference them without null checks.
    /// </summary>
    [Outlet]
    private NSCollectionView _addressesCollectionView { get; set; }

    [Outlet]
    private CustomControls.DYMOButton _addToListButton { get; set; }

    [Outlet]
    private CustomControls.DYMOButton _cancelDeleteButton { get; set; }

    [Outlet]
    private CustomControls.DYMOButton _cancelDeleteListButton { get; set; }

    [Outlet]
    private CustomControls.DYMOButton _cancelNewEntryButton { get; set; }

    [Outlet]
    private CustomControls.DYMOButton _confirmDeleteButton { get; set; }

    [Outlet]
    private NSTextField _contactsCounterLabel { get; set; }

    [Outlet]
    private NSTextField _contactsSelectedLabel { get; set; }

    [Outlet]
    private NSTextField _counterFixedLabel { get; set; }

    [Outlet]
    private NSTextField _counterUnableFixLabel { get; set; }

    [Outlet]
    private NSButton _createButton { get; set; }

    [Outlet]
    private NSButton _deleteButton { get; set; }

    [Outlet]
    private NSBox _deleteEntriesBox { get; set; }

    [Outlet]
    private CustomControls.DYMOButton _deleteEntryButton { get; set; }

    [Outlet]
    private NSBox _deleteListBox { get; set; }

    [Outlet]
    private CustomControls.DYMOButton _deleteListButton { get; set; }

    [Outlet]
    private NSTextField _deleteListLabel { get; set; }

    [Outlet]
    private NSTextField _deleteSubtitleLabel { get; set; }

    [Outlet]
    private NSTextField _deleteTitleLabel { get; set; }

    [Outlet]
    private CustomControls.DYMOSpinner _dymoSpinner { get; set; }

    [Outlet]
    private NSTextField _editTextField { get; set; }

    [Outlet]
    private CustomControls.DYMOButton _fixAddressesButton { get; set; }

    [Outlet]
    private NSBox _fixingAddressBox { get; set; }

    [Outlet]
    private NSTextField _fixingAddressLabel { get; set; }

    [Outlet]
    private NSImageView _imgListNameEditError { get; set; }

    [Outlet]
    private CustomControls.DYMOListsComboBox _listComboBox { get; set; }

    [Outlet]
    private NSBox _mainButtonsBox { get; set; }

    [Outlet]
    private NSTextField _messageDeleteListLabel { get; set; }

    [Outlet]
    private NSBox _newEntryBox { get; set; }

    [Outlet]
    private CustomControls.DYMOButton _newEntryButton { get; set; }

    [Outlet]
    private NSTextField _newEntryTextField { get; set; }

    [Outlet]
    private NSTextField _searchTextField { get; set; }

    [Outlet]
    private CustomControls.DYMOCheckBox _selectAllCheckBox { get; set; }

    /// <summary>
    /// Disposes each connected outlet and sets it to null. The null checks let it run when some
    /// outlets were never connected or were already released.
    /// </summary>
    private void ReleaseDesignerOutlets ()
    {
      if (_addressesCollectionView != null)
      {
        _addressesCollectionView.Dispose ();
        _addressesCollectionView = null;
      }

      if (_addToListButton != null)
      {
        _addToListButton.Dispose ();
        _addToListButton = null;
      }

      if (_cancelDeleteButton != null)
      {
        _cancelDeleteButton.Dispose ();
        _cancelDeleteButton = null;
      }

      if (_cancelDeleteListButton != null)
      {
        _cancelDeleteListButton.Dispose ();
        _cancelDeleteListButton = null;
      }

      if (_cancelNewEntryButton != null)
      {
        _cancelNewEntryButton.Dispose ();
        _cancelNewEntryButton = null;
      }

      if (_confirmDeleteButton != null)
      {
        _confirmDeleteButton.Dispose ();
        _confirmDeleteButton = null;
      }

      if (_contactsCounterLabel != null)
      {
        _contactsCounterLabel.Dispose ();
        _contactsCounterLabel = null;
      }

      if (_contactsSelectedLabel != null)
      {
        _contactsSelectedLabel.Dispose ();
        _contactsSelectedLabel = null;
      }

      if (_counterFixedLabel != null)
      {
        _counterFixedLabel.Dispose ();
        _counterFixedLabel = null;
      }

      if (_counterUnableFixLabel != null)
      {
        _counterUnableFixLabel.Dispose ();
        _counterUnableFixLabel = null;
      }

      if (_createButton != null)
      {
        _createButton.Dispose ();
        _createButton = null;
      }

      if (_deleteButton != null)
      {
        _deleteButton.Dispose ();
        _deleteButton = null;
      }

      if (_deleteEntriesBox != null)
      {
        _deleteEntriesBox.Dispose ();
        _deleteEntriesBox = null;
      }

      if (_deleteEntryButton != null)
      {
        _deleteEntryButton.Dispose ();
        _deleteEntryButton = null;
      }

      if (_deleteListBox != null)
      {
        _deleteListBox.Dispose ();
        _deleteListBox = null;
      }

      if (_deleteListButton != null)
      {
        _deleteListButton.Dispose ();
        _deleteListButton = null;
      }

      if (_deleteListLabel != null)
      {
        _deleteListLabel.Dispose ();
        _deleteListLabel = null;
      }

      if (_deleteSubtitleLabel != null)
      {
        _deleteSubtitleLabel.Dispose ();
        _deleteSubtitleLabel = null;
      }

      if (_deleteTitleLabel != null)
      {
        _deleteTitleLabel.Dispose ();
        _deleteTitleLabel = null;
      }

      if (_dymoSpinner != null)
      {
        _dymoSpinner.Dispose ();
        _dymoSpinner = null;
      }

      if (_editTextField != null)
      {
        _editTextField.Dispose ();
        _editTextField = null;
      }

      if (_fixAddressesButton != null)
      {
        _fixAddressesButton.Dispose ();
        _fixAddressesButton = null;
      }

      if (_fixingAddressBox != null)
      {
        _fixingAddressBox.Dispose ();
        _fixingAddressBox = null;
      }

      if (_fixingAddressLabel != null)
      {
        _fixingAddressLabel.Dispose ();
        _fixingAddressLabel = null;
      }

      if (_listComboBox != null)
      {
        _listComboBox.Dispose ();
        _listComboBox = null;
      }

      if (_mainButtonsBox != null)
      {
        _mainButtonsBox.Dispose ();
        _mainButtonsBox = null;
      }

      if (_messageDeleteListLabel != null)
      {
        _messageDeleteListLabel.Dispose ();
        _messageDeleteListLabel = null;
      }

      if (_newEntryBox != null)
      {
        _newEntryBox.Dispose ();
        _newEntryBox = null;
      }

      if (_newEntryButton != null)
      {
        _newEntryButton.Dispose ();
        _newEntryButton = null;
      }

      if (_newEntryTextField != null)
      {
        _newEntryTextField.Dispose ();
        _newEntryTextField = null;
      }

      if (_searchTextField != null)
      {
        _searchTextField.Dispose ();
        _searchTextField = null;
      }

      if (_selectAllCheckBox != null)
      {
        _selectAllCheckBox.Dispose ();
        _selectAllCheckBox = null;
      }

      if (_imgListNameEditError != null)
      {
        _imgListNameEditError.Dispose ();
        _imgListNameEditError = null;
      }
    }
    #endregion
  }
}
