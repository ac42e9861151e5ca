/*
 * Drives the open-label screen: a printer picker, three category buttons (Recent, Favorites,
 * Browse) and a collection view of label items. The category buttons only write
 * ViewModel.SelectedCategory. The binding carries that value back into this controller's
 * SelectedCategory, whose setter sets the button states and rebuilds the list. Selection in the
 * collection view is copied into ViewModel.SelectedLabel, and open, double-click and preview
 * requests go to view model commands. Event subscriptions are made in the constructors, and the
 * dialog's TaskCompletionSource arrives later through MainWindowDialogRequested and is cancelled
 * by the Done action.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.Application.AllPlatforms.Controls;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.Layouts;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.Resources.Localization;

namespace DYMO.DCDesktop.Mac.ViewControllers
{
    [Register("OpenLabelViewController")]
    public class OpenLabelViewController : BaseVMNoNewViewController<OpenFileViewModel>
    {
        #region Variables

        /// <summary>
        /// Index into ViewModel.Categories of the last list category shown: 0 after Recent, 1 after
        /// Favorites. Browse never changes it, so after a browse the screen returns to that list.
        /// </summary>
        int _lastIndex;
        MasterItem _selectedCategory;
        public MasterItem SelectedCategory
        {
            get { return _selectedCategory; }
            // This setter is the destination of the SelectedCategory binding, so every change in
            // the view model lands here and runs HandleCategoryChanged, even when the same value
            // is assigned again.
            set
            {
                _selectedCategory = value;
                HandleCategoryChanged();
            }
        }

        #endregion

        #region Outlets

        [Outlet]
        NSBox _anyLabelTypeBox { get; set; }

        [Outlet]
        NSTextField _anyLabelTypeTextField { get; set; }

        [Outlet]
        DYMOListButton _browseButton { get; set; }

        [Outlet]
        DYMOButton _cancelButton { get; set; }

        [Outlet]
        NSTextField _emptyListTextField { get; set; }

        [Outlet]
        DYMOListButton _favoritesButton { get; set; }

        [Outlet]
        NSBox _footerBox { get; set; }

        [Outlet]
        NSBox _headerBox { get; set; }

        [Outlet]
        NSCollectionView _labelCollectionView { get; set; }

        [Outlet]
        NSScrollView _labelScrollView { get; set; }

        [Outlet]
        NSTextField _labelTypeTextField { get; set; }

        [Outlet]
        DYMOButton _openButton { get; set; }

        [Outlet]
        NSBox _printerSelectionBox { get; set; }

        [Outlet]
        PrinterSelectionButton _printerSelectionButton { get; set; }

        [Outlet]
        NSButton _printerStatusButton { get; set; }

        [Outlet]
        NSTextField _printerTextField { get; set; }

        [Outlet]
        DYMOListButton _recentsButton { get; set; }

        #endregion

        #region Constructors

        public OpenLabelViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public OpenLabelViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public OpenLabelViewController() : base("OpenLabelView", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// All three constructors call this, so the subscriptions exist however the controller is
        /// created. The handlers use outlets such as _labelCollectionView, so they rely on the view
        /// having been loaded before the events fire.
        /// </summary>
        void Initialize()
        {
            _lastIndex = 0;

            EventService.GetEvent<MainWindowDialogRequested>().Subscribe(OnDialogRequested);

            // Reloads the existing data source so the item views redraw after any favorite
            // changes; the list itself is not rebuilt.
            EventService.GetEvent<FavoriteChangedEvent>().Subscribe(args =>
			{
				_labelCollectionView.ReloadData();
			});

            //preview label data has been received
			EventService.GetEvent<PreviewFavoriteLabelEvent>().Subscribe(OnPreviewLabel);

            //label has been double clicked
			EventService.GetEvent<FavoriteLabelDoubleClickedEvent>().Subscribe(OnLabelDoubleClicked);
        }

        #endregion

        #region BaseViewController

        /// <summary>
        /// Set only through OnDialogRequested; DoneButtonClicked cancels it, so a
        /// MainWindowDialogRequested event must have arrived before Done is pressed.
        /// </summary>
        protected TaskCompletionSource<bool> TaskCompletionSource { get; set; }

        void OnDialogRequested(TaskCompletionSource<bool> obj)
        {
            TaskCompletionSource = obj;
        }

        protected override void SetControlProperties()
        {
            SetStrings();
            SetStyles();

            _printerSelectionButton.DisableLabelsDetectedview = true;
        }

        /// <summary>
        /// Bindings come first so the category binding is in place. The explicit
        /// HandleCategoryChanged call then applies whatever category the view model already holds.
        /// </summary>
        protected override void InitializeBindings()
        {
            InitBindings();
            HandleCategoryChanged();

            // The as-cast gives null unless the nib's layout is a CollectionViewLeftFlowLayout,
            // and the next line would then fail. Each item is 220 by 150 points, with at least 20
            // points between items in a row.
            var flowLayout = _labelCollectionView.CollectionViewLayout as CollectionViewLeftFlowLayout;
            flowLayout.SectionInset = new NSEdgeInsets();
            flowLayout.ItemSize = new CGSize(220, 150);
            flowLayout.MinimumInteritemSpacing = 20;

            // The delegate raises SelectionChanged, which maps the collection view's selection
            // onto ViewModel.SelectedLabel.
            var collDelegate = new CollectionViewChangedDelegate();
            collDelegate.SelectionChanged += CollDelegate_SelectionChanged;
			_labelCollectionView.Delegate = collDelegate;

			// Registers the item nib under the identifier "labelItem"; the collection view can
			// only create items for identifiers registered this way.
			_labelCollectionView.RegisterNib(new NSNib("FavoriteLabelCollectionViewItem", NSBundle.MainBundle), "labelItem");
        }

        void SetStrings()
        {
            _openButton.Text = OpenLabelLoc.Open;
            _cancelButton.Text = OpenLabelLoc.Cancel;
            _recentsButton.Title = OpenLabelLoc.Recent;
            _favoritesButton.Title = OpenLabelLoc.Favorites;
            _browseButton.Title = OpenLabelLoc.Browse;
            _anyLabelTypeTextField.StringValue = OpenLabelLoc.AnyLabelType;
            _labelTypeTextField.StringValue = CreateNewLabelLoc.LabelType;
            _printerTextField.StringValue = CreateNewLabelLoc.Printer;
            // This is only a starting value; HandleCategoryChanged replaces it with the text for
            // the chosen category.
            _emptyListTextField.StringValue = OpenLabelLoc.NoRecent;
            _printerStatusButton.Title = CreateNewLabelLoc.PrinterStatus;
        }

        void SetStyles()
        {
            _headerBox.FillColor = UIColors.UIDetailColor;

            _cancelButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Secondary;

            _anyLabelTypeBox.FillColor = UIColors.Transparent;
            _anyLabelTypeBox.BorderColor = UIColors.BorderBrush;
            _anyLabelTypeBox.CornerRadius = 3;
            _anyLabelTypeTextField.SetStyle(NSTextFieldExtension.EStyles.HeadLine);
            _anyLabelTypeTextField.TextColor = UIColors.TextColor;

            _labelTypeTextField.SetStyle(NSTextFieldExtension.EStyles.HeadLine);
            _labelTypeTextField.TextColor = UIColors.TextColor;

			_printerSelectionBox.FillColor = UIColors.UIMain;
			_printerSelectionBox.BorderColor = UIColors.BorderBrush;
			_printerSelectionBox.CornerRadius = 3;
			_printerTextField.SetStyle(NSTextFieldExtension.EStyles.HeadLine);
			_printerTextField.TextColor = UIColors.TextColor;
			_printerStatusButton.ContentTintColor = UIColors.TextColor;

			_footerBox.BorderColor = UIColors.BorderBrush;
			_emptyListTextField.SetStyle(NSTextFieldExtension.EStyles.BodyDisable);
        }

        void InitBindings()
        {
            // Printers
            Bindings.Add(Binding<EnumerableCollection<DYMO.LabelAPI.Interfaces.IPrinter>>.Create()
                .FromSource(ViewModel, "PrintRegionVM.Printers")
                .ToDestination(_printerSelectionButton, "Printers")
                .OneWay()
                .OnMainThread()
                .Bind());

            // Two-way link: the view model pushes its current printer into the button, and the
            // button's CurrentPrinterChanged event sends the user's choice back.
            Bindings.Add(Binding<DYMO.LabelAPI.Interfaces.IPrinter>.Create()
                .FromSource(ViewModel, "PrintRegionVM.CurrentPrinter")
                .ToDestination(_printerSelectionButton, "CurrentPrinter")
                .OnDestinationEvent(_printerSelectionButton, "CurrentPrinterChanged")
                .Bind());

            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_printerStatusButton)
                .Execute(ViewModel.PrinterStatusCommand)
                .Bind());

            // Open
            Bindings.Add(CommandBinding.Create().When(_openButton)
                .Execute(ViewModel.OpenCommand)
                .Bind());

            // bind to selected category
            Bindings.Add(Binding<MasterItem>.Create()
                .FromSource(ViewModel, nameof(ViewModel.SelectedCategory))
                .ToDestination(this, nameof(this.SelectedCategory))
                .Bind());

			// A factory rather than an item, so a fresh CantFindPrinterMenuItem is built whenever
			// the button asks for its extra entry.
			_printerSelectionButton.ExtraMenuItem = () => new CantFindPrinterMenuItem();
        }

        #endregion

        #region CategoryHandleling

        /// <summary>
        /// All three buttons are switched off first, and then the one whose localized name matches
        /// SelectedCategory.Name is switched on. A null category, or a name matching none of them,
        /// leaves every button off and the list untouched. For example, Favorites turns its button
        /// on, shows NoFavorites as the empty text, sets _lastIndex to 1 and rebuilds the list.
        /// </summary>
        async void HandleCategoryChanged()
        {
            _recentsButton.State = NSCellStateValue.Off;
            _favoritesButton.State = NSCellStateValue.Off;
            _browseButton.State = NSCellStateValue.Off;

            if (SelectedCategory != null)
            {
                if (SelectedCategory.Name == OpenLabelLoc.Recent)
                {
                    _recentsButton.State = NSCellStateValue.On;
                    _emptyListTextField.StringValue = OpenLabelLoc.NoRecent;
                    _lastIndex = 0;

                    UpdateDataSource();
                }
                else if (SelectedCategory.Name == OpenLabelLoc.Favorites)
                {
                    _favoritesButton.State = NSCellStateValue.On;
                    _emptyListTextField.StringValue = OpenLabelLoc.NoFavorites;
                    _lastIndex = 1;

                    UpdateDataSource();
                }
                else if (SelectedCategory.Name == OpenLabelLoc.Browse)
                {
                    _browseButton.State = NSCellStateValue.On;

                    // Clears the previous list selection so nothing stale stays selected while the
                    // browse runs.
                    ViewModel.SelectedLabel = null;
                    // Because this method is async void, the setter that called it returns at this
                    // await while the browse carries on.
                    await ViewModel.BrowseForLabel();

                    // Browse is a one-shot action rather than a list. Afterwards the view model is
                    // switched back to the last list category, once the binding's update that brought
                    // Browse here is over, so that it re-enters this method and rebuilds that list.
                    BeginInvokeOnMainThread(() => ViewModel.SelectedCategory = ViewModel.Categories[_lastIndex]);
                }
            }
        }

        /// <summary>
        /// Builds a new data source from ViewModel.SelectedCategory.Items each time, which matches
        /// this controller's SelectedCategory through the binding. Items must be an
        /// IEnumerable&lt;FavoriteLabelWrapper&gt;; otherwise the as-cast yields null and Count()
        /// below throws.
        /// </summary>
        void UpdateDataSource()
        {
            var source = new FavoriteLabelWrapperCollectionViewDataSource();
            source.Items = ViewModel.SelectedCategory.Items as IEnumerable<FavoriteLabelWrapper>;

            // Keeps the scroll view's visibility current when items are added or removed after
            // this list was built.
            source.NumberOfItemsChanged += Source_NumberOfItemsChanged;

            _labelCollectionView.DataSource = source;

            // An empty list hides the scroll view, so the empty-list text behind it shows instead.
            _labelScrollView.Hidden = source.Items.Count() == 0;

            // Passing a null sender resyncs ViewModel.SelectedLabel with the new source. If
            // nothing is selected in it, the label is cleared.
            CollDelegate_SelectionChanged(this, null);
        }

        /// <summary>
        /// Only the first selected index path counts. Its Item is passed to ItemAtIndex as a flat
        /// index, which matches the item's position when all items are in one section. An empty
        /// selection sets SelectedLabel to null.
        /// </summary>
        void CollDelegate_SelectionChanged(object sender, EventArgs args)
		{
			var indexes = _labelCollectionView.SelectionIndexPaths;

			if (indexes.Count == 0)
			{
				ViewModel.SelectedLabel = null;
				return;
			}

			var indexPath = indexes.First() as NSIndexPath;
			var item = _labelCollectionView.ItemAtIndex(indexPath.Item) as FavoriteLabelCollectionViewItem;

			ViewModel.SelectedLabel = item.FavoriteLabelWrapper;
		}

		/// <summary>
		/// Forwards each PreviewFavoriteLabelEvent payload to the view model's preview command.
		/// </summary>
		void OnPreviewLabel(FavoriteLabelWrapper wrapper)
		{
			ViewModel.PreviewLabelCommand.Execute(wrapper);
		}

		void Source_NumberOfItemsChanged(object sender, nint count)
		{
			_labelScrollView.Hidden = count == 0;
		}

		/// <summary>
		/// The clicked wrapper is not passed on, because OpenCommand runs with null. What opens
		/// therefore depends on ViewModel.SelectedLabel, which the selection handler sets.
		/// </summary>
		void OnLabelDoubleClicked(FavoriteLabelWrapper wrapper)
		{
			ViewModel.OpenCommand.Execute(null);
		}

		#endregion
        #region Actions

        [Action("DoneButtonClicked:")]
        void DoneButtonClicked(NSButton sender)
        {
            // Ends the dialog as cancelled for whoever awaits this task.
            TaskCompletionSource.SetCanceled();
        }

        /// <summary>
        /// Each button maps to a fixed Categories index: 0 Recent, 1 Favorites, 2 Browse. That
        /// order must match the names HandleCategoryChanged tests, and _lastIndex relies on it as
        /// well. Only the view model is written here; the binding then calls back into
        /// SelectedCategory. Any other sender throws.
        /// </summary>
        [Action("ListButtonClicked:")]
        void ListButtonClicked(NSObject sender)
        {
            if (sender == _recentsButton)
            {
                ViewModel.SelectedCategory = ViewModel.Categories[0];
                return;
            }

            if (sender == _favoritesButton)
            {
                ViewModel.SelectedCategory = ViewModel.Categories[1];
                return;
            }

            if (sender == _browseButton)
            {
                ViewModel.SelectedCategory = ViewModel.Categories[2];
                return;
            }

            throw new ArgumentException("Unknown button");
        }

        #endregion

        #region Outlet release

        /// <summary>
        /// Disposes each outlet and sets it to null; the null checks make a repeated call skip
        /// outlets that were already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_anyLabelTypeBox != null)
            {
                _anyLabelTypeBox.Dispose();
                _anyLabelTypeBox = null;
            }

            if (_anyLabelTypeTextField != null)
            {
                _anyLabelTypeTextField.Dispose();
                _anyLabelTypeTextField = null;
            }

            if (_browseButton != null)
            {
                _browseButton.Dispose();
                _browseButton = null;
            }

            if (_cancelButton != null)
            {
                _cancelButton.Dispose();
                _cancelButton = null;
            }

            if (_emptyListTextField != null)
            {
                _emptyListTextField.Dispose();
                _emptyListTextField = null;
            }

            if (_favoritesButton != null)
            {
                _favoritesButton.Dispose();
                _favoritesButton = null;
            }

            if (_footerBox != null)
            {
                _footerBox.Dispose();
                _footerBox = null;
            }

            if (_headerBox != null)
            {
                _headerBox.Dispose();
                _headerBox = null;
            }

            if (_labelCollectionView != null)
            {
                _labelCollectionView.Dispose();
                _labelCollectionView = null;
            }

            if (_labelScrollView != null)
            {
                _labelScrollView.Dispose();
                _labelScrollView = null;
            }

            if (_labelTypeTextField != null)
            {
                _labelTypeTextField.Dispose();
                _labelTypeTextField = null;
            }

            if (_openButton != null)
            {
                _openButton.Dispose();
                _openButton = null;
            }

            if (_printerSelectionBox != null)
            {
                _printerSelectionBox.Dispose();
                _printerSelectionBox = null;
            }

            if (_printerSelectionButton != null)
            {
                _printerSelectionButton.Dispose();
                _printerSelectionButton = null;
            }

            if (_printerStatusButton != null)
            {
                _printerStatusButton.Dispose();
                _printerStatusButton = null;
            }

            if (_printerTextField != null)
            {
                _printerTextField.Dispose();
                _printerTextField = null;
            }

            if (_recentsButton != null)
            {
                _recentsButton.Dispose();
                _recentsButton = null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Payload type for label previews; Initialize subscribes OnPreviewLabel to it.
    /// </summary>
    public class PreviewFavoriteLabelEvent : DYMOEvent<FavoriteLabelWrapper> {}
}
