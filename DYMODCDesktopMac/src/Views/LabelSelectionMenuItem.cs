/*
 * A menu item that loads its views from a nib and switches its View between a label list and a
 * details pane. Setting Wrappers or PrinterCommunication rebuilds the list's data source on the
 * main thread. Typing in the search field is only reported through SearchTextChanged; this class
 * does no filtering, and a filtered list comes back as a new Wrappers value. Picking a list item
 * sets SelectedWrapper, and a wrapper holding more than one label info opens the details pane,
 * where color scheme, material and orientation choices are written straight into that wrapper. OK
 * and Cancel return to the list and raise events, and PrepareForAppearance, with SetMode called
 * before it, resets the view for each showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.DCDesktop.Mac.Layouts;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Public.Interfaces;
using Foundation;

namespace DYMO.DCDesktop.Mac.Views
{
	/// <summary>
	/// A menu item that holds a collection of label selections and their label details,
	/// allowing the user to browse and change their current label selection.
	/// </summary>
	[Register("LabelSelectionMenuItem")]
	public partial class LabelSelectionMenuItem : NSMenuItem
	{
		#region Fields

		/// <summary>
		/// Set by SetMode. When true, PrepareForAppearance opens the details pane at once, and
		/// OpenDetailsView gives the orientation row a height of 51 instead of 0.
		/// </summary>
		bool _detailsOnly;
		/// <summary>
		/// Kept so that a new printer communication or a connection change can rebuild the data
		/// source from the same list.
		/// </summary>
		IEnumerable<MultipleLabelInfoWrapper> _wrappers;
		/// <summary>
		/// PrepareForAppearance writes this field directly, so restoring an earlier selection
		/// raises no SelectionChanged.
		/// </summary>
		MultipleLabelInfoWrapper _selectedWrapper;
		IPrinterCommunication _printerCommunication;
		bool _isShowingDetails;

		#endregion Fields

		#region Event Handlers

		/// <summary>
		/// Occurs when search text changes.
		/// </summary>
		public event EventHandler<string> SearchTextChanged;

		/// <summary>
		/// Occurs when selection changes.
		/// </summary>
		public event EventHandler<MultipleLabelInfoWrapper> SelectionChanged;
		


		/// <summary>
		/// Occurs when selection is cancelled.
		/// </summary>
		public event EventHandler SelectionCancelled;


		/// <summary>
		/// Occurs when selection is confirmed.
		/// </summary>
		public event EventHandler SelectionConfirmed;


		/// <summary>
		/// Occurs when IsShowingDetails changes.
		/// </summary>
		public event EventHandler IsShowingDetailsChanged;

		#endregion Event Handlers

		#region Properties

		/// <summary>
		/// Gets or sets the label collection in the main view.
		/// </summary>
		public IEnumerable<MultipleLabelInfoWrapper> Wrappers
		{
			get { return _wrappers; }
			set {
				_wrappers = value;
				UpdateDataSource(value);
			}
		}

		/// <summary>
		/// Gets or sets the selected wrapper.
		/// </summary>
		public MultipleLabelInfoWrapper SelectedWrapper
		{
			get { return _selectedWrapper; }
			set
			{
				// SelectionChanged is raised on every set, even when the value is unchanged.
				_selectedWrapper = value;
				SelectionChanged?.Invoke(this, value);
			}
		}
		

		/// <summary>
		/// Gets or sets the printer communication.
		/// </summary>
		public IPrinterCommunication PrinterCommunication
		{
			get { return _printerCommunication; }
			set
			{
				// The old communication is unhooked before it is replaced, so its connection
				// events no longer rebuild this list.
				if (_printerCommunication is IPrinterConnected old)
				{
					old.ConnectionChanged -= Pc_ConnectionChanged;
				}

				_printerCommunication = value;
				// The rebuild hands the new communication to a fresh data source; it is skipped
				// until Wrappers has been set.
				if (Wrappers != null)
				{
					UpdateDataSource(Wrappers);
				}

				// Only communications that implement IPrinterConnected report connection changes.
				if (value is IPrinterConnected n)
				{
					n.ConnectionChanged += Pc_ConnectionChanged;
				}
			}
		}
		

		/// <summary>
		/// Gets or sets a value indicating whether the menu item is currently showing the details view.
		/// </summary>
		public bool IsShowingDetails
		{
			get { return _isShowingDetails; }
			set
			{
				// Setting the same value again raises no event.
				if(_isShowingDetails != value)
				{
					_isShowingDetails = value;
					IsShowingDetailsChanged?.Invoke(this, null);
				}
			}
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LabelSelectionMenuItem"/> class.
		/// </summary>
		public LabelSelectionMenuItem() : base()
		{
			Initialize();
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="LabelSelectionMenuItem" /> class.
		/// </summary>
		/// <param name="handle">The native handle to this NSObject.</param>
		public LabelSelectionMenuItem(IntPtr handle) : base(handle)
		{
			Initialize();
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="LabelSelectionMenuItem"/> class.
		/// </summary>
		/// <param name="coder">An <see cref="T:Foundation.NSCoder" /> used for unarchiving.</param>
		[Export("initWithCoder:")]
		public LabelSelectionMenuItem(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		#endregion Constructors

		#region UI Setup

		void Initialize()
		{
			// Loading the nib with this object as owner fills the outlets, so it must come before
			// HookEvents, SetStyles and SetStrings, which all use them.
			NSBundle.MainBundle.LoadNibNamed("LabelSelectionMenuItem", this, out NSArray objects);

			// set autoresizing
			View.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable);

			HookEvents();
			SetStyles();
			SetStrings();

		}

		/// <summary>
		/// Prepares for view appearance, syncing the UI with the selected <paramref name="currentWrapper"/> and any other view resets.
		/// </summary>
		/// <param name="currentWrapper">The wrapper that represents the last selected wrapper, if such a wrapper exists. Can be null.</param>
		public void PrepareForAppearance(MultipleLabelInfoWrapper currentWrapper)
		{
			// Scroll position and selection are reset, so a reopened menu starts at the top with
			// no item highlighted.
			_labelCollectionView.ScrollPoint(CGPoint.Empty); 
			_labelCollectionView.DeselectAll(this);

			// Blank out the search criteria
			_searchCriteriaTextField.StringValue = "";
			// The field is assigned instead of the property, so restoring the selection raises no
			// SelectionChanged.
			_selectedWrapper = currentWrapper;
			// An empty search is reported so that listeners can restore the full list after an
			// earlier search.
			SearchTextChanged?.Invoke(this, "");
			// The collection view is resized to its layout's content size, so the scroll area
			// matches the current items.
			_labelCollectionView.SetFrameSize(_labelCollectionView.CollectionViewLayout.CollectionViewContentSize);


			// Each showing starts from the list. In details-only mode the details pane replaces it
			// at once, and OpenDetailsView reads the restored selection, so currentWrapper must
			// not be null in that mode.
			View = _mainView;
			if (_detailsOnly)
			{
				OpenDetailsView();
			}
		}


		/// <summary>
		/// Sets the mode of the view.
		/// </summary>
		/// <param name="mode">The mode to set.</param>
		public void SetMode(ELabelSelectionMode mode)
		{
			// Both Normal and Printing leave _detailsOnly false.
			_detailsOnly = mode == ELabelSelectionMode.DetailsOnly;
		}

		/// <summary>
		/// The mode of the label selection.
		/// </summary>
		public enum ELabelSelectionMode
		{
			/// <summary>
			/// The normal mode, showing all labels.
			/// </summary>
			Normal,

			/// <summary>
			/// Shows only a single label's detail view.
			/// </summary>
			DetailsOnly,

			/// <summary>
			/// The paper is chosen for printing.
			/// </summary>
			Printing
		}

		void HookEvents()
		{
			// Each edit reports the full current text, not only the change.
			_searchCriteriaTextField.Changed += (object sender, EventArgs args) =>
			{
				SearchTextChanged?.Invoke(this, _searchCriteriaTextField.StringValue);
			};
		}

		void SetStyles()
		{
			View.WantsLayer = true;
			View.Layer.BackgroundColor = UIColors.UIMain.CGColor;

			_searchTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine2, UIColors.UIMain, UIColors.TextColor);

			_searchCriteriaTextField.BackgroundColor = UIColors.UIMain;
			_searchCriteriaTextField.TextColor = UIColors.TextColor;
			_noResultsTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.Transparent, UIColors.TextColor);

			// This delegate's SelectionChanged drives labelCollectionView_SelectionChanged.
			LabelSelectionCollectionViewFlowLayoutDelegate labelsDelegate = new LabelSelectionCollectionViewFlowLayoutDelegate();

			labelsDelegate.SelectionChanged += labelCollectionView_SelectionChanged;
			_labelCollectionView.Delegate = labelsDelegate;
			// Label items come from this nib under the identifier multipleLabelItem, and
			// labelCollectionView_SelectionChanged casts them back to
			// MultipleLabelCollectionViewItem.
			_labelCollectionView.RegisterNib(new NSNib("MultipleLabelCollectionViewItem", NSBundle.MainBundle), "multipleLabelItem");
			// Three section header kinds are registered, each shown as a plain NSTextField.
			_labelCollectionView.RegisterClassForSupplementaryView(typeof(NSTextField), NSCollectionElementKind.SectionHeader, "recentLabels");
			_labelCollectionView.RegisterClassForSupplementaryView(typeof(NSTextField), NSCollectionElementKind.SectionHeader, "allLabels");
			_labelCollectionView.RegisterClassForSupplementaryView(typeof(NSTextField), NSCollectionElementKind.SectionHeader, "detectedLabels");

			// Details view styles
			_detailsView.WantsLayer = true;
			_detailsView.Layer.BackgroundColor = UIColors.UIMain.CGColor;

			_colorTitleTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine2, UIColors.UIMain, UIColors.TextColor);
			_materialTitleTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine2, UIColors.UIMain, UIColors.TextColor);

			_detailsLabelNameField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.UIMain, UIColors.TextColor);
			_detailsLabelDetailsField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);

			_detailsCancelButton.Style = DYMOButton.EDYMOButtonStyle.Secondary;

			_orientationTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);

			// Both orientation buttons share one handler, which tells them apart by sender.
			_horizontalRadioButton.Activated += orientationRadioButton_Activated;
			_verticalRadioButton.Activated += orientationRadioButton_Activated;


			_colorSchemesCollectionView.RegisterNib(new NSNib("ColorSchemeCollectionViewItem", NSBundle.MainBundle), "colorSchemeItem");

			CollectionViewLeftFlowLayout layout = _colorSchemesCollectionView.CollectionViewLayout as CollectionViewLeftFlowLayout;
			// With zero spacing and 60 by 60 items, the color swatches sit edge to edge.
			layout.MinimumInteritemSpacing = (nfloat)0;
			layout.MinimumLineSpacing = (nfloat)0;  
			layout.ItemSize = new CGSize(60, 60);

			CollectionViewChangedDelegate labelDesignDelegate = new CollectionViewChangedDelegate();

			_colorSchemesCollectionView.Delegate = labelDesignDelegate;
			// A swatch choice is handled by colorSchemesCollectionView_SelectionChanged.
			labelDesignDelegate.SelectionChanged += colorSchemesCollectionView_SelectionChanged;

		}

		void SetStrings()
		{
			_detailsOKButton.Text = DYMO.DCDesktop.Mac.Localization.PaperSelectionLoc.OK;
			_detailsCancelButton.Text = DYMO.DCDesktop.Mac.Localization.PaperSelectionLoc.Cancel;
			
			_colorTitleTextField.StringValue = PaperSelectionLoc.ColorDesign;
			_materialTitleTextField.StringValue = PaperSelectionLoc.Material;
			_noResultsTextField.StringValue = PaperSelectionLoc.SorryMessage;
			// The search title is shown in upper case.
			_searchTextField.StringValue = PaperSelectionLoc.SearchTitle.ToUpper();
			_searchCriteriaTextField.PlaceholderString = PaperSelectionLoc.Search;
			_orientationTextField.StringValue = PaperSelectionLoc.LabelOrientation;

			_horizontalRadioButton.Title = PaperSelectionLoc.Horizontal;
			_verticalRadioButton.Title = PaperSelectionLoc.Vertical;

		}

		#endregion UI Setup

		#region Searching/Filtering

		

		void UpdateDataSource(IEnumerable<MultipleLabelInfoWrapper> wrappers)
		{
			NSObject n_Obj = new NSObject();

			// Collection view changes run on the main thread. The lambda reads
			// PrinterCommunication when it runs, not when it is queued.
			n_Obj.InvokeOnMainThread(() =>
			{
				// Each rebuild makes a fresh data source, so the items get the current printer
				// communication.
				MultipleLabelCollectionViewDataSource dataSource = new MultipleLabelCollectionViewDataSource();
				dataSource.PrinterCommunication = PrinterCommunication;
				dataSource.Items = wrappers;
				_labelCollectionView.DataSource = dataSource;

				// The no-results panel is shown only for an empty list; Count() walks the whole
				// sequence.
				_noResultsStackView.Hidden = !(wrappers.Count() == 0);
			});
			
		}

		#endregion Searching/Filtering

		#region Event Handlers
		
		void labelCollectionView_SelectionChanged(object sender, EventArgs e)
		{
			
			// An empty selection, such as one left by DeselectAll, is ignored, so SelectedWrapper
			// keeps its value.
			if (_labelCollectionView.SelectionIndexPaths.Count == 0)
			{
				return;
			}

			// Only the first selected index path is used.
			NSIndexPath selectedIndexPath = (NSIndexPath)_labelCollectionView.SelectionIndexPaths.First();
				

			MultipleLabelCollectionViewItem collectionViewItem = _labelCollectionView.GetItem(selectedIndexPath) as MultipleLabelCollectionViewItem;

			// The property raises SelectionChanged. A wrapper with only one label info is chosen
			// right away without opening the details pane.
			SelectedWrapper = collectionViewItem.Wrapper;

			if (collectionViewItem.Wrapper.ContainsMoreThanOneLabelInfo)
			{
				OpenDetailsView();
			}
		}

		void OpenDetailsView()
		{
			_detailsLabelViewerControl.Label = SelectedWrapper.Label;

			// Names longer than 45 characters are cut to 42 and given "...". For example, a
			// 50-character name is shown as 45 characters.
			if (SelectedWrapper.DisplayedLabelInfo.LongName.Length > 45)
			{
				_detailsLabelNameField.StringValue = SelectedWrapper.DisplayedLabelInfo.LongName.Substring(0, 42) + "...";
			}
			else 
			{
				_detailsLabelNameField.StringValue = SelectedWrapper.DisplayedLabelInfo.LongName;
			}
			_detailsLabelDetailsField.StringValue = SelectedWrapper.DetailsLineForDetailDisplay;

			ColorSchemeCollectionViewDataSource dataSource = new ColorSchemeCollectionViewDataSource();
			dataSource.Wrapper = SelectedWrapper;
			_colorSchemesCollectionView.DataSource = dataSource;
			// The swatch at the index of the wrapper's current design in Designs is preselected.
			_colorSchemesCollectionView.SelectionIndexes = new NSIndexSet(SelectedWrapper.Designs.IndexOf(SelectedWrapper.Design));

			// Materials are synced before the buttons are built, so their Selected flags match the
			// current design.
			SelectedWrapper.SyncMaterials();

			// ToList takes a copy, because views are removed from the stack while the loop runs.
			foreach (NSView arrangedSubview in _materialsStackView.Views.ToList())
			{
				_materialsStackView.RemoveView(arrangedSubview);
			}

			foreach (MaterialWrapper materialWrapper in SelectedWrapper.Materials)
			{
				DYMORadioButton materialRadioButton = new DYMORadioButton();
				materialRadioButton.Title = materialWrapper.Name;
				materialRadioButton.State = materialWrapper.Selected ? NSCellStateValue.On : NSCellStateValue.Off;
				// The tag holds the material's index in Materials. Rb_Activated and
				// SyncUIMaterials use it to find the wrapper again.
				materialRadioButton.Tag = SelectedWrapper.Materials.IndexOf(materialWrapper);
				_materialsStackView.AddView(materialRadioButton, NSStackViewGravity.Top);
				materialRadioButton.Activated += Rb_Activated;
			}

			SyncUIMaterials();

			ELabelOrientation orientation = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>().Value.CurrentLabel.RollOrientation();

			// Both radio states are read from the wrapper, not from the label service result
			// above.
			_horizontalRadioButton.State = SelectedWrapper.IsLandscape ? NSCellStateValue.On : NSCellStateValue.Off;
			_verticalRadioButton.State = SelectedWrapper.IsPortrait ? NSCellStateValue.On : NSCellStateValue.Off;


			// In list mode the orientation row gets a height of 0; details-only mode gives it 51.
			_orientationHeightConstraint.Constant = _detailsOnly ? 51 : 0;

			View = _detailsView;
			IsShowingDetails = true;
		}

		void Rb_Activated(object sender, EventArgs e)
		{
			DYMORadioButton material = sender as DYMORadioButton;
			// The sender's tag selects the material by index. The labels and text are then
			// refreshed to show it.
			SelectedWrapper.Material = SelectedWrapper.Materials[(int)material.Tag];
			UpdateDetailsLabelInfoTextFields();
		}

		void orientationRadioButton_Activated(object sender, EventArgs e)
		{
			// Only the chosen orientation's flag is set to true; the other flag is not written
			// here.
			if (sender == _horizontalRadioButton)
			{
				SelectedWrapper.IsLandscape = true;
			}
			else 
			{
				SelectedWrapper.IsPortrait = true;
			}
		}

		void colorSchemesCollectionView_SelectionChanged(object sender, EventArgs e)
		{
			if (_colorSchemesCollectionView.SelectionIndexPaths.Count == 0)
			{
				return;
			}

			NSIndexPath selectedIndexPath = (NSIndexPath)_colorSchemesCollectionView.SelectionIndexPaths.First();
			// The index path's item is used as an index into Designs, the same indexing used for
			// the preselection in OpenDetailsView.
			ColorSchemeWrapper colorScheme = SelectedWrapper.Designs[(int)selectedIndexPath.Item];

			SelectedWrapper.Design = colorScheme;
			// A new design can change which materials are selected or valid, so materials are
			// synced and the buttons refreshed.
			SelectedWrapper.SyncMaterials();

			SyncUIMaterials();

			UpdateDetailsLabelInfoTextFields();
		}

		void SyncUIMaterials() 
		{
			// Subviews that are not radio buttons are skipped. Each button's state follows
			// Selected, and the button is enabled only when its material is Valid.
			foreach (NSView view in _materialsStackView.Views)
			{
				DYMORadioButton button = view as DYMORadioButton;
				if (button != null)
				{
					MaterialWrapper wrapper = SelectedWrapper.Materials[(int)button.Tag];
					button.State = wrapper.Selected ? NSCellStateValue.On : NSCellStateValue.Off;
					button.Enabled = wrapper.Valid;
				}
			}
		}

		void UpdateDetailsLabelInfoTextFields()
		{
			_detailsLabelViewerControl.Label = SelectedWrapper.Label;
			_detailsLabelDetailsField.StringValue = SelectedWrapper.DetailsLineForDetailDisplay;
			// Here the name is shown in full, without the 45-character cut that OpenDetailsView
			// applies.
			_detailsLabelNameField.StringValue = SelectedWrapper.DisplayedLabelInfo.LongName;
		}

		partial void detailsCancelActivated(NSObject sender)
		{
			// Cancel returns to the list and clears its highlight, but SelectedWrapper keeps
			// whatever was chosen and edited.
			View = _mainView;
			SelectionCancelled?.Invoke(this, null);
			_labelCollectionView.DeselectAll(sender);

			IsShowingDetails = false;
		}


		partial void detailsOKActivated(NSObject sender)
		{
			View = _mainView;
			// SelectionChanged is raised again with the wrapper as edited in the pane, and then
			// SelectionConfirmed.
			SelectionChanged?.Invoke(this, SelectedWrapper);
			SelectionConfirmed?.Invoke(this, null);
			IsShowingDetails = false;
		}
		#endregion Event Handlers

		#region Printer

		void Pc_ConnectionChanged(object sender, bool e)
		{
			// The connection state argument is ignored, and only the list is rebuilt, on the main
			// thread.
			NSApplication.SharedApplication.InvokeOnMainThread(() =>
			{
				if (Wrappers != null)
				{
					UpdateDataSource(Wrappers);
				}
			});
		}
		

		#endregion Printer
	}
}
