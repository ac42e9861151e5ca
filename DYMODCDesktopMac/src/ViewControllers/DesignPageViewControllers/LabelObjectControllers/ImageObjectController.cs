/*
 * Drives the property panel for an image label object: three image grids (recents, favorites,
 * clipart), each inside an expander, plus fill/stretch, alignment and rotation controls and an
 * embedded border editor. SetControlProperties sets up the expanders, grid layouts and selection
 * delegates, and InitializeBindings links the controls and grid data sources to the view model.
 * Whenever an expander toggles, grid data changes or the view appears, UpdateConstraints copies
 * each grid's content height into its height constraint. A frame-change observer on the stack view
 * then recomputes ViewHeight. Picking an image in one grid clears the selection in the other two.
 */
using System;

using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using AppKit;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using System.Linq;
using System.Collections.Generic;
using CoreGraphics;
using CoreFoundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{
	[Register ("ImageObjectController")]
	public class ImageObjectController : BaseVMNoNewViewController<ImageLabelObjectViewModel>, IDisposable
	{
		/// <summary>
		/// Assigned only in PrepareForSegue for the border editing segue; the two border bindings
		/// in InitializeBindings target this instance.
		/// </summary>
		private BorderEditingViewController _borderEditingController;

		/// <summary>
		/// Token returned by AddObserver in SetControlProperties; Dispose passes it back to the
		/// notification center to stop OnStackViewFrameChanged callbacks.
		/// </summary>
		private NSObject NotificationObserver{
			get;
			set;
		}

		public ImageObjectController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		/// <summary>
		/// Exported so the Objective-C runtime can create the controller when unarchiving it from a
		/// nib or storyboard.
		/// </summary>
		[Export ("initWithCoder:")]
		public ImageObjectController (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		/// <summary>
		/// Loads its view from the "ImageObject" nib in the main bundle.
		/// </summary>
		public ImageObjectController () : base("ImageObject", NSBundle.MainBundle)
		{
			Initialize ();
		}
			
		private void Initialize()
		{
		}

		/// <summary>
		/// Only removes the frame-change observer; outlets are released separately by
		/// ReleaseDesignerOutlets.
		/// </summary>
		public void Dispose ()
		{
			NSNotificationCenter.DefaultCenter.RemoveObserver (NotificationObserver);
		}

		protected override void SetControlProperties()
		{
			// Outlets are dereferenced below, so the view must already be loaded when this runs.
			base.SetControlProperties ();

			//set expander headers
			_recentExpander.HeaderText = ViewModel.RecentLoc;
			_recentExpander.ContentView = _recentsCollectionView;
			// All four expanders route their toggles to ExpanderValueChanged, which resizes the
			// grids to their new content height.
			_recentExpander.OnValueChangeScroll += ExpanderValueChanged;
			// Recents opens expanded; favorites, clipart and layout start collapsed.
			_recentExpander.IsExpanded = true;
			_favoritesExpander.HeaderText = ViewModel.FavoritesLoc;
			_favoritesExpander.ContentView = _favoritesCollectionView;
			_favoritesExpander.OnValueChangeScroll += ExpanderValueChanged;
			_favoritesExpander.IsExpanded = false;
			_clipArtExpander.HeaderText = ViewModel.ClipartLoc;
			_clipArtExpander.ContentView = _clipartCollectionView; ;
			_clipArtExpander.OnValueChangeScroll += ExpanderValueChanged;
			_clipArtExpander.IsExpanded = false;
			_layoutExpander.HeaderText = EditPropertiesLoc.Layout;
			_layoutExpander.ContentView = _layoutControlContainerView;
			_layoutExpander.OnValueChangeScroll += ExpanderValueChanged;
			_layoutExpander.IsExpanded = false;


			_browseButton.Style = DYMOButton.EDYMOButtonStyle.Primary;
			_browseButton.Text = EditPropertiesLoc.Browse;
			_fillRadioButton.StringValue = EditPropertiesLoc.Fill;
			_stretchRadioButton.StringValue = EditPropertiesLoc.Stretch;

			//collectionviews
			_recentsCollectionView.RegisterNib(new NSNib("ClipartCollectionViewItem", NSBundle.MainBundle), "clipartItem");
			// Each grid gets its own delegate instance so its SelectionChanged event reaches the
			// matching handler.
			LabelSelectionCollectionViewFlowLayoutDelegate recentFlowLayoutDelegate = new LabelSelectionCollectionViewFlowLayoutDelegate ();
			recentFlowLayoutDelegate.SelectionChanged += recentSelectionChanged;
			_recentsCollectionView.Delegate = recentFlowLayoutDelegate;
			var recentsFlowLayout = _recentsCollectionView.CollectionViewLayout as NSCollectionViewFlowLayout;
			// Zero spacing lets the 70 by 104 cells tile edge to edge.
			recentsFlowLayout.MinimumInteritemSpacing = 0;
			recentsFlowLayout.MinimumLineSpacing = 0;
			recentsFlowLayout.ItemSize = new CGSize(70f, 104f);
			// A negative top inset of 25 pulls the first row upward in recents and favorites; the
			// clipart layout has section headers and keeps its default inset.
			recentsFlowLayout.SectionInset = new NSEdgeInsets(-25, 0, 0, 0);

			_favoritesCollectionView.RegisterNib(new NSNib("ClipartCollectionViewItem", NSBundle.MainBundle), "clipartItem");
			LabelSelectionCollectionViewFlowLayoutDelegate favoritesFlowLayoutDelegate = new LabelSelectionCollectionViewFlowLayoutDelegate ();
			favoritesFlowLayoutDelegate.SelectionChanged += favoriteSelectionChanged;
			_favoritesCollectionView.Delegate = favoritesFlowLayoutDelegate;
			var favoritesFlowLayout = _favoritesCollectionView.CollectionViewLayout as NSCollectionViewFlowLayout;
			favoritesFlowLayout.MinimumInteritemSpacing = 0;
			favoritesFlowLayout.MinimumLineSpacing = 0;
			favoritesFlowLayout.ItemSize = new CGSize(70f, 104f);
			favoritesFlowLayout.SectionInset = new NSEdgeInsets(-25, 0, 0, 0);

			// All three grids register the same cell nib under "clipartItem", so the selection
			// handlers can cast every item to ClipartCollectionViewItem.
			_clipartCollectionView.RegisterNib (new NSNib ("ClipartCollectionViewItem", NSBundle.MainBundle), "clipartItem");

			// Only the clipart grid has section headers, drawn with ClipartCategoryHeader under
			// the "sectionHeader" identifier.
			_clipartCollectionView.RegisterClassForSupplementaryView (typeof(ClipartCategoryHeader), NSCollectionElementKind.SectionHeader, "sectionHeader");

			LabelSelectionCollectionViewFlowLayoutDelegate delegateHandler = new LabelSelectionCollectionViewFlowLayoutDelegate ();
			delegateHandler.SelectionChanged += clipartSelectionChanged;
			_clipartCollectionView.Delegate = delegateHandler;

			var layout = _clipartCollectionView.CollectionViewLayout as NSCollectionViewFlowLayout;
			layout.MinimumInteritemSpacing = 0;
			layout.MinimumLineSpacing = 0;
			layout.ItemSize = new CGSize (70f, 104f);

			// Sets the initial height constraints from whatever content size the layouts report at
			// this point.
			UpdateConstraints ();

			// The observer is scoped to _stackView, so only that view's frame changes invoke
			// OnStackViewFrameChanged.
			NotificationObserver = NSNotificationCenter.DefaultCenter.AddObserver(new NSString ("NSViewFrameDidChangeNotification"), OnStackViewFrameChanged, _stackView);
		}

		protected override void InitializeBindings()
		{
			// Pressing Browse runs the view model's browse command.
			Bindings.Add (CommandBinding.Create ()
				.WhenButtonPressed (_browseButton)
				.Execute (ViewModel.BrowseForImageCommand)
				.Bind ());
			// Both radio buttons read the same IsFill flag; their converters differ only in the
			// flag passed to BoolToCellStateConverter.
			Bindings.Add (Binding<NSCellStateValue>.Create ()
				.FromSource (ViewModel, "IsFill")
				.ToDestination (_fillRadioButton, "State")
				.WithConverter (new BoolToCellStateConverter (false))
				.Bind ());
			Bindings.Add (Binding<NSCellStateValue>.Create ()
				.FromSource (ViewModel, "IsFill")
				.ToDestination (_stretchRadioButton, "State")
				.WithConverter (new BoolToCellStateConverter (true))
				.Bind ());
			// Alignment and rotation are bound through the nested LabelObject path to each
			// segmented control's SelectedValueItem.
			Bindings.Add (Binding<EHorizAlignment>.Create ()
				.FromSource (ViewModel, "LabelObject.HorizontalAlignment")
				.ToDestination (_horizontalImageAlignmentSegmentControl, "SelectedValueItem")
				.Bind ());
			Bindings.Add (Binding<EVertAlignment>.Create ()
				.FromSource (ViewModel, "LabelObject.VerticalAlignment")
				.ToDestination (_verticalAlignmentSegmentControl, "SelectedValueItem")
				.Bind ());
			Bindings.Add (Binding<ERotation>.Create ()
				.FromSource (ViewModel, "LabelObject.Rotation")
				.ToDestination (_rotationSegmentControl, "SelectedValueItem")
				.Bind ());

			//bind border editing context
			Bindings.Add (Binding<ISupportsBorder>.Create ()
				.FromSource (ViewModel, "LabelObject")
				.ToDestination (_borderEditingController, "BorderContext")
				.OneWay ()
				.Bind ());
			// This binding and the one above it are one-way into _borderEditingController, so that
			// controller must already be set by PrepareForSegue.
			Bindings.Add (Binding<ILabel<ILayoutManager>>.Create ()
				.FromSource (ViewModel, "CurrentLabel")
				.ToDestination (_borderEditingController, "Label")
				.OneWay ()
				.Bind ());

			// The clipart source is filled once from ClipartVM.AllClipArt and is not bound.
			// Expanding or collapsing a category changes content height, so
			// ExpandedSectionsChanged triggers a resize.
			ClipArtCollectionViewDataSource clipartSource = new DCDesktop.Mac.DataSources.ClipArtCollectionViewDataSource () { Clipart = ViewModel.ClipartVM.AllClipArt };
			clipartSource.ExpandedSectionsChanged += Ds_ExpandedSectionsChanged;
			_clipartCollectionView.DataSource = clipartSource;

			// Favorites starts from FavVM.AllClipArt, and the binding below replaces Images when
			// that collection property changes. DataChanged then resizes the grid.
			ImagesCollectionViewDataSource favoritesSource = new ImagesCollectionViewDataSource () { Images = ViewModel.FavVM.AllClipArt };
			_favoritesCollectionView.DataSource = favoritesSource;
			favoritesSource.DataChanged += FavSource_DataChanged;
			Bindings.Add (Binding<IEnumerable<BaseFavoriteWrapper>>.Create ()
				.FromSource (ViewModel, "FavVM.AllClipArt")
				.ToDestination (favoritesSource, "Images")
				.Bind ());

			// Recents follows the same pattern as favorites, bound to RecentVM.AllClipArt.
			ImagesCollectionViewDataSource recentsSource = new ImagesCollectionViewDataSource () { Images = ViewModel.RecentVM.AllClipArt };
			_recentsCollectionView.DataSource = recentsSource;
			recentsSource.DataChanged += recentsSource_DataChanged;
			Bindings.Add (Binding<IEnumerable<BaseFavoriteWrapper>>.Create ()
				.FromSource (ViewModel, "RecentVM.AllClipArt")
				.ToDestination (recentsSource, "Images")
				.Bind ());
		}

		/// <summary>
		/// Keeps a reference to the embedded border editor and gives it the current label object
		/// and label directly, so it has values before the bindings are created.
		/// </summary>
		public override void PrepareForSegue (NSStoryboardSegue segue, NSObject sender)
		{
			if (segue.Identifier == "borderEditingSegue") {
				_borderEditingController = segue.DestinationController as BorderEditingViewController;
				_borderEditingController.BorderContext = ViewModel.LabelObject;
				_borderEditingController.Label = ViewModel.CurrentLabel;
			} 
		}

		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();

			NSCollectionView[] views = new NSCollectionView[]{
			_recentsCollectionView,_favoritesCollectionView,_clipartCollectionView
			};
			// expand views size for close gap between images
			foreach (NSCollectionView view in views) {
				// CGRect is a value type, so the edited copy has to be assigned back to Frame for
				// the width change to apply.
				CGRect f = view.Frame;
				f.Width += 0.025f;
				view.Frame = f;
			}

		}

		public override void ViewDidAppear ()
		{ 
			// Recomputes the grid heights once the view is on screen and the layouts have sized
			// their content.
			UpdateConstraints ();
		}

		private void OnStackViewFrameChanged(NSNotification notification)
		{
			// Posted asynchronously to the main queue so the height is read after the current
			// layout pass finishes, not during the notification.
			DispatchQueue.MainQueue.DispatchAsync (() => {
				// Fixed offsets of 5 and 8 are added to the title and stack heights; for example,
				// a 20-point title and a 300-point stack give a ViewHeight of 333.
				ViewHeight = 5 + (float)_imageTitle.Bounds.Height + 8 + (float)_stackView.Bounds.Height;
			});
		}

		/// <summary>
		/// Sets each grid's height constraint to its layout's full content height so all items are
		/// shown. The resulting stack view resize fires the frame-change notification, which
		/// updates ViewHeight.
		/// </summary>
		private void UpdateConstraints()
		{
			_clipartHeightConstraint.Constant = _clipartCollectionView.CollectionViewLayout.CollectionViewContentSize.Height;
			_recentsHeightConstraint.Constant = _recentsCollectionView.CollectionViewLayout.CollectionViewContentSize.Height;
			_favoritesHeightConstraint.Constant = _favoritesCollectionView.CollectionViewLayout.CollectionViewContentSize.Height;
		}

		void ExpanderValueChanged (object sender, EventArgs e)
		{
			UpdateConstraints ();
		}

		void clipartSelectionChanged (object sender, EventArgs e)
		{
			// Returns early on an empty selection, which also happens when another grid's handler
			// has just called DeselectAll on this one.
			if (_clipartCollectionView.SelectionIndexPaths.Count == 0) {
				return;
			}

			// Only the first selected index path is used; the cell at that path supplies the
			// wrapper pushed to the view model.
			NSIndexPath indexPath = _clipartCollectionView.SelectionIndexPaths.First() as NSIndexPath;
			ClipartCollectionViewItem item = _clipartCollectionView.GetItem (indexPath) as ClipartCollectionViewItem;

			ViewModel.ClipartVM.SelectedImage = item.Wrapper;

			// Clearing the other two grids means one highlighted image at a time across all three.
			_recentsCollectionView.DeselectAll (this);
			_favoritesCollectionView.DeselectAll (this);
		}

		void favoriteSelectionChanged (object sender, EventArgs e)
		{
			// Mirrors the clipart handler but writes to FavVM and clears the recents and clipart
			// grids.
			if (_favoritesCollectionView.SelectionIndexPaths.Count == 0) {
				return;
			}

			NSIndexPath indexPath = _favoritesCollectionView.SelectionIndexPaths.First() as NSIndexPath;
			ClipartCollectionViewItem item = _favoritesCollectionView.GetItem(indexPath) as ClipartCollectionViewItem;

			ViewModel.FavVM.SelectedImage = item.Wrapper;

			_recentsCollectionView.DeselectAll (this);
			_clipartCollectionView.DeselectAll (this);
		}

		void recentSelectionChanged (object sender, EventArgs e)
		{
			// Mirrors the clipart handler but writes to RecentVM and clears the clipart and
			// favorites grids.
			if (_recentsCollectionView.SelectionIndexPaths.Count == 0) {
				return;
			}

			NSIndexPath indexPath = _recentsCollectionView.SelectionIndexPaths.First() as NSIndexPath;
			ClipartCollectionViewItem item = _recentsCollectionView.GetItem(indexPath) as ClipartCollectionViewItem;

			ViewModel.RecentVM.SelectedImage = item.Wrapper;

			_clipartCollectionView.DeselectAll (this);
			_favoritesCollectionView.DeselectAll (this);
		}

		void FavSource_DataChanged (object sender, EventArgs e)
		{
			// Adding or removing favorites changes content height, so the constraints are
			// recomputed.
			UpdateConstraints ();
		}

		void recentsSource_DataChanged (object sender, EventArgs e)
		{
			// Same resize as for favorites, for the recents grid.
			UpdateConstraints ();
		}

		void Ds_ExpandedSectionsChanged (object sender, EventArgs e)
		{
			// Triggered by the clipart source when a category is expanded or collapsed.
			UpdateConstraints ();
		}

		/// <summary>
		/// Outlet properties are connected from the nib; the rest of the class assumes they are
		/// non-null once the view has loaded.
		/// </summary>
		[Outlet]
		DYMOButton _browseButton { get; set; }

		[Outlet]
		NSCollectionView _clipartCollectionView { get; set; }

		[Outlet]
		ExpanderControl _clipArtExpander { get; set; }

		[Outlet]
		NSLayoutConstraint _clipartHeightConstraint { get; set; }

		[Outlet]
		NSCollectionView _favoritesCollectionView { get; set; }

		[Outlet]
		ExpanderControl _favoritesExpander { get; set; }

		[Outlet]
		NSLayoutConstraint _favoritesHeightConstraint { get; set; }

		[Outlet]
		NSButton _fillRadioButton { get; set; }

		[Outlet]
		HorizontalImageAlignmentSegmentControl _horizontalImageAlignmentSegmentControl { get; set; }

		[Outlet]
		TitleTextField _imageTitle { get; set; }

		[Outlet]
		NSStackView _layoutControlContainerView { get; set; }

		[Outlet]
		ExpanderControl _layoutExpander { get; set; }

		[Outlet]
		ExpanderControl _recentExpander { get; set; }

		[Outlet]
		NSCollectionView _recentsCollectionView { get; set; }

		[Outlet]
		NSLayoutConstraint _recentsHeightConstraint { get; set; }

		[Outlet]
		RotationSegmentedControl _rotationSegmentControl { get; set; }

		[Outlet]
		NSTextField _showMarginLabel { get; set; }

		[Outlet]
		ToggleSwitch _showMarginToggleSwitch { get; set; }

		[Outlet]
		NSTextField _showOutlineLabel { get; set; }

		[Outlet]
		ToggleSwitch _showOutlineToggleSwitch { get; set; }

		[Outlet]
		NSStackView _stackView { get; set; }

		[Outlet]
		NSButton _stretchRadioButton { get; set; }

		[Outlet]
		VerticalAlignmentSegmentControl _verticalAlignmentSegmentControl { get; set; }

		/// <summary>
		/// Disposes each outlet and sets it to null. The null checks make a second call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (_browseButton != null) {
				_browseButton.Dispose ();
				_browseButton = null;
			}

			if (_clipartCollectionView != null) {
				_clipartCollectionView.Dispose ();
				_clipartCollectionView = null;
			}

			if (_clipArtExpander != null) {
				_clipArtExpander.Dispose ();
				_clipArtExpander = null;
			}

			if (_clipartHeightConstraint != null) {
				_clipartHeightConstraint.Dispose ();
				_clipartHeightConstraint = null;
			}

			if (_favoritesCollectionView != null) {
				_favoritesCollectionView.Dispose ();
				_favoritesCollectionView = null;
			}

			if (_favoritesExpander != null) {
				_favoritesExpander.Dispose ();
				_favoritesExpander = null;
			}

			if (_favoritesHeightConstraint != null) {
				_favoritesHeightConstraint.Dispose ();
				_favoritesHeightConstraint = null;
			}

			if (_fillRadioButton != null) {
				_fillRadioButton.Dispose ();
				_fillRadioButton = null;
			}

			if (_horizontalImageAlignmentSegmentControl != null) {
				_horizontalImageAlignmentSegmentControl.Dispose ();
				_horizontalImageAlignmentSegmentControl = null;
			}

			if (_imageTitle != null) {
				_imageTitle.Dispose ();
				_imageTitle = null;
			}

			if (_layoutControlContainerView != null) {
				_layoutControlContainerView.Dispose ();
				_layoutControlContainerView = null;
			}

			if (_layoutExpander != null) {
				_layoutExpander.Dispose ();
				_layoutExpander = null;
			}

			if (_recentExpander != null) {
				_recentExpander.Dispose ();
				_recentExpander = null;
			}

			if (_recentsCollectionView != null) {
				_recentsCollectionView.Dispose ();
				_recentsCollectionView = null;
			}

			if (_recentsHeightConstraint != null) {
				_recentsHeightConstraint.Dispose ();
				_recentsHeightConstraint = null;
			}

			if (_rotationSegmentControl != null) {
				_rotationSegmentControl.Dispose ();
				_rotationSegmentControl = null;
			}

			if (_showMarginLabel != null) {
				_showMarginLabel.Dispose ();
				_showMarginLabel = null;
			}

			if (_showMarginToggleSwitch != null) {
				_showMarginToggleSwitch.Dispose ();
				_showMarginToggleSwitch = null;
			}

			if (_showOutlineLabel != null) {
				_showOutlineLabel.Dispose ();
				_showOutlineLabel = null;
			}

			if (_showOutlineToggleSwitch != null) {
				_showOutlineToggleSwitch.Dispose ();
				_showOutlineToggleSwitch = null;
			}

			if (_stretchRadioButton != null) {
				_stretchRadioButton.Dispose ();
				_stretchRadioButton = null;
			}

			if (_verticalAlignmentSegmentControl != null) {
				_verticalAlignmentSegmentControl.Dispose ();
				_verticalAlignmentSegmentControl = null;
			}

			if (_stackView != null) {
				_stackView.Dispose ();
				_stackView = null;
			}
		}
	}
}
