/*
 * Drives the property panel for an address object on a label. The panel has collapsible sections
 * for options, text format, layout (rotation and border) and contacts, plus a button that runs the
 * view model's fix-address command. Constructors build an address-entry data source whose events
 * feed back into the view model's SelectedEntries, the collection this controller and that data
 * source share. SetControlProperties styles the outlets and hooks model and control events.
 * InitializeBindings links view-model properties to controls and to the border and text-format
 * sub-controllers, which PrepareForSegue captures and the bindings depend on.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.AddressBook;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.DCDesktop.Mac.Layouts;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.Mac.Views;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using DYMO.Application.Mac.ViewControllers;
using ResourceLoc = DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using System.Collections.ObjectModel;


namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{
	/// <summary>
	/// Registered with the Objective-C runtime under this name so interface files can instantiate
	/// it; the generic argument fixes the view model type behind ViewModel.
	/// </summary>
	[Register ("AddressObjectController")]
	public class AddressObjectController : BaseVMNoNewViewController<AddressLabelObjectViewModel>
	{
	    /// <summary>
	    /// Captured in PrepareForSegue from the "borderEditingSegue" destination; null until that
	    /// segue runs, and ViewDidAppear and the border bindings read it.
	    /// </summary>
	    private BorderEditingViewController _borderEditingController;
	    /// <summary>
	    /// Captured from the "textFormatSegue" destination; the TextViewModel binding targets it,
	    /// so it must be assigned before InitializeBindings runs.
	    /// </summary>
	    private TextFormatEditingController _textFormatEditingController;
	    /// <summary>
	    /// One data source per controller, created in Initialize and reattached to the collection
	    /// view each time its items or enabled state change.
	    /// </summary>
	    private AddressItemCollectionViewDataSource source;

	    #region Constructors

		public AddressObjectController (IntPtr handle) : base (handle)
		{
            Initialize();
		}

        [Export("initWithCoder:")]
        public AddressObjectController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public AddressObjectController() : base("AddressObject", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor calls this, so the data source and its event handlers exist before any
        /// outlet setup or binding code runs. Editing and grouping are switched off on the source.
        /// </summary>
        void Initialize()
        {
            source = new AddressItemCollectionViewDataSource();
            source.NumberOfItemsChanged += Source_NumberOfItemsChanged;
            source.SelectedItemChanged += Source_SelectedItemChanged;
            source.EnableEditing = false;
            source.EnableGrouping = false;
        }

        #endregion

        protected override void SetControlProperties()
        {
            // The collection view's layout must be a CollectionViewExpandableLayout; the as cast
            // yields null for any other layout and the next line would then throw.
            var AddressLayout = _addressesCollectionView.CollectionViewLayout as CollectionViewExpandableLayout;
            AddressLayout.SectionInset = new NSEdgeInsets();
            // Each entry cell is 320 by 70 points, with 2 points between items and no section
            // inset.
            AddressLayout.ItemSize = new CGSize(320, 70);
            AddressLayout.MinimumInteritemSpacing = 2;


            _addressTitle.StringValue = EditPropertiesLoc.Address;
            _optionsExpander.HeaderText = EditPropertiesLoc.Options;
            _optionsExpander.ContentView = _optionsView;
            // All four expanders report through ExpanderValueChanged, which adds or removes the
            // content height from ViewHeight. Options and format start expanded, while layout and
            // contacts start collapsed.
            _optionsExpander.OnValueChangeScroll += ExpanderValueChanged;
            _optionsExpander.IsExpanded = true;
            
            _fixButton.Style = DYMOButton.EDYMOButtonStyle.Primary;
            _fixButton.Text = EditPropertiesLoc.FixAddress;
            // Clears any icon; UpdateFixButtonText later sets the error or check icon once a fix
            // result arrives.
            _fixButton.ButtonImage = null;
            _fixButton.ToolTip = ResourceLoc.EditPropertiesLoc.ResourceManager.GetString("FixAddressDesc");

            _formatExpander.HeaderText = EditPropertiesLoc.Format;
            _formatExpander.ContentView = _textFormatContainer;
            _formatExpander.OnValueChangeScroll += ExpanderValueChanged;
            _formatExpander.IsExpanded = true;

            _layoutExpander.HeaderText = EditPropertiesLoc.Layout;
            _layoutExpander.ContentView = _layoutView;
            _layoutExpander.OnValueChangeScroll += ExpanderValueChanged;
            _layoutExpander.IsExpanded = false;

            _contactsExpander.HeaderText = ResourceLoc.EditPropertiesLoc.ContactsOption;
            _contactsExpander.ContentView = _contactsView;
            _contactsExpander.OnValueChangeScroll += ExpanderValueChanged;
            _contactsExpander.IsExpanded = false;

            _manageContactsButton.Text = ResourceLoc.EditPropertiesLoc.ManageContacts;
            _manageContactsButton.Style = DYMOButton.EDYMOButtonStyle.Primary;
            _manageContactsButton.ToolTip = ResourceLoc.EditPropertiesLoc.ResourceManager.GetString("ManageContactsDescription");

            // Items is filled before RefreshComboBox so the list has entries to show;
            // InitializeBindings and ViewModel_ListsHaveChanged replace the data source again
            // later.
            _addressListComboBox.Items = ViewModel.AddressLists;
            _addressListComboBox.RefreshComboBox();

            _searchCriteriaTextField.PlaceholderString = ResourceLoc.ManageContactsLoc.Search;

            _selectAllCheckBox.Text = ResourceLoc.ManageContactsLoc.SelectAll;
            _selectAllCheckBox.IsChecked = false;

            _noContactsLabel.StringValue = ResourceLoc.ManageContactsLoc.NoContacts;
            _noContactsLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);


            ViewModel.CollectionsHaveChanged +=
                ViewModel_CollectionsHaveChanged;
            ViewModel.ListsHaveChanged +=
                ViewModel_ListsHaveChanged;

            _searchCriteriaTextField.Changed +=
                _searchTextField_Changed;

            // Picking another address list empties the search field so the old filter text does
            // not carry over visually.
            _addressListComboBox.SelectedItemChanged +=
                (o, e) => _searchCriteriaTextField.StringValue = string.Empty;

            // Fills the collection view with the entries that already exist, because
            // CollectionsHaveChanged only fires on later changes.
            UpdateDataSource();
        }

        protected override void InitializeBindings()
        {
            // Drops earlier bindings first so repeated calls do not stack duplicate bindings on
            // the same properties.
            base.ClearBindings();

            _addressListComboBox.SetDataSource("Name", ViewModel.AddressLists);

            var addressCollectionDelegate = new CollectionViewChangedDelegate();
            addressCollectionDelegate.SelectionChanged +=
                AddressCollectionDelegate_SelectionChanged;
            _addressesCollectionView.Delegate = addressCollectionDelegate;
            // The nib must be registered under this identifier before the collection view asks the
            // data source for items.
            _addressesCollectionView.RegisterNib(new NSNib("AddressBookEntryViewItem", NSBundle.MainBundle), "addressBookEntryItem");

            Bindings.Add(CommandBinding.Create()
                .When(_fixButton)
                    .Execute(ViewModel.FixAddressCommand).Bind());

            // IsFixing and HasFixError flow one way into this controller's own properties, whose
            // setters restyle and relabel the fix button.
            Bindings.Add(Binding<bool>.Create()
                .FromSource(ViewModel, "IsFixing")
                .ToDestination(this, "IsFixing")
                .OneWay()
                .Bind());
            Bindings.Add(Binding<bool?>.Create()
                .FromSource(ViewModel, "HasFixError")
                .ToDestination(this, "HasFixError")
                .OneWay()
                .Bind());
            Bindings.Add(Binding<bool>.Create()
                .FromSource(ViewModel, "IsFixAddressEnabled")
                .ToDestination(_fixButton, "Enabled")
                .OneWay()
                .Bind());
            // This binding has no OneWay call and names OnValueChanged as the destination event,
            // so a choice in the combo box is written back to SelectedAddressList.
            Bindings.Add(Binding<AddressList>.Create()
                .FromSource(ViewModel, "SelectedAddressList")
                .ToDestination(_addressListComboBox, "SelectedItem")
                .OnDestinationEvent(_addressListComboBox, "OnValueChanged")
                .Bind());
            // One way only: typing goes back to SearchText through _searchTextField_Changed. The
            // converter shows an empty field when SearchText is null.
            Bindings.Add(Binding<string>.Create()
                .FromSource(ViewModel, "SearchText")
                .ToDestination(_searchCriteriaTextField, "StringValue")
                .WithConverter(new NullToEmptyStringConverter())
                .OneWay()
                .Bind());
            // Like the list selection, the select-all state is written back to the view model when
            // IsCheckedChanged fires on the check box.
            Bindings.Add(Binding<bool>.Create()
                .FromSource(ViewModel, "SelectAll")
                .ToDestination(_selectAllCheckBox, "IsChecked")
                .OnDestinationEvent(_selectAllCheckBox, "IsCheckedChanged")
                .Bind());


            // Hands the whole view model to the text-format sub-controller, so that controller
            // edits the same label object's text settings.
            Bindings.Add(Binding<BaseTextLabelObjectViewModel<IAddressObject>>.Create()
                .FromSource(this, "ViewModel")
                .ToDestination(_textFormatEditingController, "TextViewModel")
                .OneWay()
                .Bind());
            Bindings.Add(Binding<ERotation>.Create()
                .FromSource(ViewModel, "LabelObject.Rotation")
                .ToDestination(_rotSegCtrl, "SelectedValueItem")
                .OnDestinationEvent(_rotSegCtrl, "OnValueChanged")
                .Bind());
            // PrepareForSegue sets BorderContext and Label directly; these bindings keep them
            // current when the view model's LabelObject or CurrentLabel changes.
            Bindings.Add(Binding<ISupportsBorder>.Create()
                .FromSource(ViewModel, "LabelObject")
                .ToDestination(_borderEditingController, "BorderContext")
                .OneWay()
                .Bind());
            Bindings.Add(Binding<ILabel<ILayoutManager>>.Create()
                .FromSource(ViewModel, "CurrentLabel")
                .ToDestination(_borderEditingController, "Label")
                .OneWay()
                .Bind());

            Bindings.Add(CommandBinding.Create()
                .WhenButtonPressed(_manageContactsButton)
                .Execute(ViewModel.OpenManageContactCommand).Bind());

            // Drives UpdateAddressBookEnable through the property setter, enabling or disabling
            // the whole address-book picker.
            Bindings.Add(Binding<bool>.Create()
                .FromSource(ViewModel, "IsMappedAddressObjectSelected")
                .ToDestination(this, "IsMappedAddressObjectSelected")
                .OneWay()
                .Bind());

            // Runs after the bindings so the defaulted list reaches the combo box through the
            // SelectedAddressList binding.
            SelectFirstAddressListIfNone();
        }

        /// <summary>
        /// Defaults to the first list only when none is selected and at least one list exists;
        /// with no lists the selection stays null.
        /// </summary>
        void SelectFirstAddressListIfNone()
        {
            if (ViewModel.SelectedAddressList == null && ViewModel.AddressLists.Count > 0)
            {
                ViewModel.SelectedAddressList = ViewModel.AddressLists.FirstOrDefault();
            }
        }

		#region Implementation

        /// <summary>
        /// Ensures the border controller's extra height is added to the layout area only once,
        /// however often the view appears.
        /// </summary>
        bool _isFirstTimeShown = true;

        public override void PrepareForSegue (NSStoryboardSegue segue, NSObject sender)
		{
            if (segue.Identifier == "borderEditingSegue")
            {
                _borderEditingController = segue.DestinationController as BorderEditingViewController;
                _borderEditingController.BorderContext = ViewModel.LabelObject;
                _borderEditingController.Label = ViewModel.CurrentLabel;
                // The border controller calls ResizeLayoutView with height deltas, so the layout
                // area grows or shrinks with its border controls.
                _borderEditingController.OnShowBorderValueChanged = ResizeLayoutView;
            }
            else if (segue.Identifier == "textFormatSegue")
            {
                _textFormatEditingController = segue.DestinationController as TextFormatEditingController;
            }

        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            if (_isFirstTimeShown)
            { 
                _isFirstTimeShown = false;
                // Needs the border segue to have run; without the first-time guard each
                // reappearance would add the same height again.
                _heightOfLayoutView.Constant += _borderEditingController.HeightOfLayoutControlsView;
            }
        }

        void ExpanderValueChanged(object sender, EventArgs e)
        {
            var control = sender as ExpanderControl;
            if (control != null)
            {
                // Example: expanding a section whose content is 120 points tall adds 120 to
                // ViewHeight, and collapsing it subtracts 120.
                ViewHeight += (control.IsExpanded ? 1 : -1) * (float) control.ContentView.Frame.Size.Height;
            }
        }

        void ViewModel_CollectionsHaveChanged(object sender, EventArgs e)
        {
            UpdateDataSource();
        }

        void ViewModel_ListsHaveChanged(object sender, EventArgs e)
        {
            _addressListComboBox.SetDataSource("Name", ViewModel.AddressLists);
            // The lists load after the bindings, so the default applies again once they are in.
            SelectFirstAddressListIfNone();
        }

        /// <summary>
        /// Toggles the entry at the first selected index path, for example index 3 maps to
        /// source.Items element 3. Membership in SelectedEntries decides add or remove. Nothing
        /// happens while the source is disabled or nothing is selected.
        /// </summary>
        void AddressCollectionDelegate_SelectionChanged(object sender, EventArgs e)
        {
            var selected = _addressesCollectionView.SelectionIndexPaths;
            if (source.Enable && selected.Count > 0)
            {
                var indexPath = selected.First() as NSIndexPath;
                var entry = source.Items.ElementAt((int)indexPath.Item);

                if (entry != null)
                {
                    if (!ViewModel.SelectedEntries.Contains(entry))
                        ViewModel.SelectedEntries.Add(entry);
                    else
                        ViewModel.SelectedEntries.Remove(entry);
                }
            }
        }

        /// <summary>
        /// The chained assignment hides the check box and collection view together. A count of 0
        /// hides them and the scroll view and shows the no-contacts label; any other count does the
        /// reverse.
        /// </summary>
        void Source_NumberOfItemsChanged(object sender, nint count)
        {
            _selectAllCheckBox.Hidden =
                _addressesCollectionView.Hidden = count == 0;
            _addressEntriesScrollView.Hidden = count == 0;
            _noContactsLabel.Hidden = count != 0;
        }

        /// <summary>
        /// The sender must be an AddressBookEntryViewItem; its entry is added to SelectedEntries if
        /// absent, otherwise removed. The collection is then handed back to the source so its cells
        /// reflect the new selection.
        /// </summary>
        void Source_SelectedItemChanged(object sender, EventArgs e)
        {
            var addressEntryViewItem = sender as AddressBookEntryViewItem;
            if (!ViewModel.SelectedEntries.Contains(addressEntryViewItem.AddressEntry))
                ViewModel.SelectedEntries.Add(addressEntryViewItem.AddressEntry);
            else
                ViewModel.SelectedEntries.Remove(addressEntryViewItem.AddressEntry);

            source.SelectedEntries = ViewModel.SelectedEntries;
        }

        /// <summary>
        /// Does nothing while AddressEntries is null. Otherwise the filtered entries are copied
        /// into a new collection, so later filter changes reach the view only through another call.
        /// The select-all text shows the entry count.
        /// </summary>
        void UpdateDataSource()
        {
            if (ViewModel.AddressEntries != null)
            {
                source.Items = new ObservableCollection<AddressListEntry>(ViewModel.FilteredEntries);
                source.SelectedEntries = ViewModel.SelectedEntries;
                _addressesCollectionView.DataSource = source;
                _addressesCollectionView.ReloadData();
                _selectAllCheckBox.Text = string.Format(ResourceLoc.ManageContactsLoc.SelectAllWithCount,
                    source.Items.Count);
            }
        }

        /// <summary>
        /// Writes SearchText and rebuilds only when the text really differs, so echoes from the
        /// one-way SearchText binding do not trigger a second rebuild.
        /// </summary>
        void _searchTextField_Changed(object sender, EventArgs e)
        {
            if (ViewModel.SearchText != _searchCriteriaTextField.StringValue)
            {
                ViewModel.SearchText = _searchCriteriaTextField.StringValue;
                UpdateDataSource();
            }
        }

        /// <summary>
        /// Four states: while fixing the button says checking with no icon. Otherwise a null
        /// HasFixError restores the fix label, true shows the unable-to-fix text with the error
        /// icon, and false shows the updated text with the check icon.
        /// </summary>
        void UpdateFixButtonText()
        {
            if (IsFixing)
            {
                _fixButton.Text = EditPropertiesLoc.CheckingAddress;
                _fixButton.ButtonImage = null;
            }
            else
            {
                if (HasFixError == null)
                {
                    _fixButton.Text = EditPropertiesLoc.FixAddress;
                    _fixButton.ButtonImage = null;
                }
                else
                {
                    if (HasFixError == true)
                    {
                        _fixButton.Text = EditPropertiesLoc.UnableToFix;
                        _fixButton.ButtonImage = NSImage.ImageNamed("error-14");
                    }
                    else
                    {
                        _fixButton.Text = EditPropertiesLoc.AddressUpdated;
                        _fixButton.ButtonImage = NSImage.ImageNamed("check-14-positive");
                    }
                }
            }
        }

        /// <summary>
        /// Besides the controls, this sets source.Enable, which also gates
        /// AddressCollectionDelegate_SelectionChanged. The source is reattached and reloaded so
        /// cells redraw in the new state.
        /// </summary>
        void UpdateAddressBookEnable(bool isSelected)
        {
            _addressListComboBox.Enabled = isSelected;
            _addressListComboBox.DisablePopUpMenu = !isSelected;
            _searchCriteriaTextField.Enabled = isSelected;
            _selectAllCheckBox.Enabled = isSelected;

            source.Enable = isSelected;
            _addressesCollectionView.DataSource = source;
            _addressesCollectionView.ReloadData();
        }

        /// <summary>
        /// The same delta changes the layout constraint and the panel height, so a negative value
        /// shrinks both, for example -30 lowers each by 30.
        /// </summary>
        void ResizeLayoutView(float heightChanges)
        {
            _heightOfLayoutView.Constant += heightChanges;
            ViewHeight += heightChanges;
        }

        #endregion

        #region Properties

        bool _isFixing;
        /// <summary>
        /// While fixing, the button switches to the secondary style and shows the checking text;
        /// clearing the flag restores the primary style.
        /// </summary>
        public bool IsFixing
        {
            get
            {
                return _isFixing;
            }
            set
            {
                _isFixing = value;
                _fixButton.Style = IsFixing ? DYMOButton.EDYMOButtonStyle.Secondary : DYMOButton.EDYMOButtonStyle.Primary;
                UpdateFixButtonText();
            }
        }

        bool? _hasFixError;
        /// <summary>
        /// Null means no fix result yet; true and false select the failure and success labels in
        /// UpdateFixButtonText.
        /// </summary>
        public bool? HasFixError
        {
            get
            {
                return _hasFixError;
            }
            set
            {
                _hasFixError = value;
                UpdateFixButtonText();
            }
        }

        bool _isMappedAddressObjectSelected;
        /// <summary>
        /// Set through the IsMappedAddressObjectSelected binding; every assignment re-applies the
        /// enabled state and reloads the collection.
        /// </summary>
        public bool IsMappedAddressObjectSelected
        {
            get { return _isMappedAddressObjectSelected; }
            set
            {
                _isMappedAddressObjectSelected = value;
                UpdateAddressBookEnable(IsMappedAddressObjectSelected);
            }
        }

        #endregion

        #region Outlets

        /// <summary>
        /// Outlets are connected when the interface file loads; the parameterless constructor loads
        /// the "AddressObject" nib from the main bundle.
        /// </summary>
        [Outlet]
        NSBox _addressEntriesBox { get; set; }

        [Outlet]
        NSScrollView _addressEntriesScrollView { get; set; }

        [Outlet]
        NSCollectionView _addressesCollectionView { get; set; }

        [Outlet]
        AddressListComboBox _addressListComboBox { get; set; }

        [Outlet]
        TitleTextField _addressTitle { get; set; }

        [Outlet]
        ExpanderControl _contactsExpander { get; set; }

        [Outlet]
        NSStackView _contactsView { get; set; }

        [Outlet]
        DYMOButton _fixButton { get; set; }

        [Outlet]
        ExpanderControl _formatExpander { get; set; }

        [Outlet]
        NSLayoutConstraint _heightOfLayoutView { get; set; }

        [Outlet]
        ExpanderControl _layoutExpander { get; set; }

        [Outlet]
        NSView _layoutView { get; set; }

        [Outlet]
        DYMOButton _manageContactsButton { get; set; }

        [Outlet]
        NSTextField _noContactsLabel { get; set; }

        [Outlet]
        ExpanderControl _optionsExpander { get; set; }

        [Outlet]
        NSView _optionsView { get; set; }

        [Outlet]
        RotationSegmentedControl _rotSegCtrl { get; set; }

        [Outlet]
        NSTextField _searchCriteriaTextField { get; set; }

        [Outlet]
        NSImageView _searchImageView { get; set; }

        [Outlet]
        DYMOCheckBox _selectAllCheckBox { get; set; }

        [Outlet]
        NSView _textFormatContainer { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its reference; the null checks skip outlets
        /// that were never connected or were already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_addressEntriesBox != null)
            {
                _addressEntriesBox.Dispose();
                _addressEntriesBox = null;
            }

            if (_addressEntriesScrollView != null)
            {
                _addressEntriesScrollView.Dispose();
                _addressEntriesScrollView = null;
            }

            if (_addressesCollectionView != null)
            {
                _addressesCollectionView.Dispose();
                _addressesCollectionView = null;
            }

            if (_addressListComboBox != null)
            {
                _addressListComboBox.Dispose();
                _addressListComboBox = null;
            }

            if (_addressTitle != null)
            {
                _addressTitle.Dispose();
                _addressTitle = null;
            }

            if (_contactsExpander != null)
            {
                _contactsExpander.Dispose();
                _contactsExpander = null;
            }

            if (_contactsView != null)
            {
                _contactsView.Dispose();
                _contactsView = null;
            }

            if (_fixButton != null)
            {
                _fixButton.Dispose();
                _fixButton = null;
            }

            if (_formatExpander != null)
            {
                _formatExpander.Dispose();
                _formatExpander = null;
            }

            if (_layoutExpander != null)
            {
                _layoutExpander.Dispose();
                _layoutExpander = null;
            }

            if (_layoutView != null)
            {
                _layoutView.Dispose();
                _layoutView = null;
            }

            if (_manageContactsButton != null)
            {
                _manageContactsButton.Dispose();
                _manageContactsButton = null;
            }

            if (_noContactsLabel != null)
            {
                _noContactsLabel.Dispose();
                _noContactsLabel = null;
            }

            if (_optionsExpander != null)
            {
                _optionsExpander.Dispose();
                _optionsExpander = null;
            }

            if (_optionsView != null)
            {
                _optionsView.Dispose();
                _optionsView = null;
            }

            if (_rotSegCtrl != null)
            {
                _rotSegCtrl.Dispose();
                _rotSegCtrl = null;
            }

            if (_searchCriteriaTextField != null)
            {
                _searchCriteriaTextField.Dispose();
                _searchCriteriaTextField = null;
            }

            if (_searchImageView != null)
            {
                _searchImageView.Dispose();
                _searchImageView = null;
            }

            if (_selectAllCheckBox != null)
            {
                _selectAllCheckBox.Dispose();
                _selectAllCheckBox = null;
            }

            if (_textFormatContainer != null)
            {
                _textFormatContainer.Dispose();
                _textFormatContainer = null;
            }

            if (_heightOfLayoutView != null)
            {
                _heightOfLayoutView.Dispose();
                _heightOfLayoutView = null;
            }
        }

        #endregion
    }
}
