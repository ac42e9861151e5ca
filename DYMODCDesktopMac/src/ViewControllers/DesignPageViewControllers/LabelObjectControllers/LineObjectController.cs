/*
 * Edits a line label object on the Mac design page by binding the view model's line type, stroke
 * colour, dash pattern and stroke width to the outlet controls, and by passing the label object
 * one way to an embedded margin editor. The margin editor is only known once PrepareForSegue has
 * seen the "MarginSegue" segue, and InitializeBindings uses it as a binding destination. A
 * double-click in the line selection control runs the view model's AddLineCommand with the
 * currently selected line type. SetControlProperties places the selection control and layout view
 * into the two expanders, sets their headers, fills the title and configures the colour picker.
 */
using System;
using System.Collections.Generic;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Converters;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{
	[Register("LineObjectController")]
    public class LineObjectController : BaseVMNoNewViewController<LineLabelObjectViewModel>
    {
        /// <summary>
        /// Assigned only in PrepareForSegue when the identifier is "MarginSegue"; it stays null
        /// otherwise.
        /// </summary>
        MarginEditingViewController _marginController;

        /// <summary>
        /// Supplies the text for the title field; when it is null the title is set to an empty
        /// string.
        /// </summary>
        public ILabelObjectCapabilities Capabilities { get; set; }

        #region Constructors

        // Called when created from unmanaged code
		public LineObjectController(nint handle) : base(handle)
		{
			Initialize();
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public LineObjectController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		// Call to load from the XIB/NIB file
		public LineObjectController() : base("LineObject", NSBundle.MainBundle)
		{
			Initialize();
        }
		// Shared initialization code
		void Initialize()
        {
        }

        #endregion 

        protected override void InitializeBindings()
        {
            // Two-way binding where changes from the control are picked up when it raises
            // SelectedLineTypeChanged.
            Bindings.Add(
            Binding<ELineType>.Create()
            .FromSource(ViewModel, "LabelObject.LineType")
            .ToDestination(_lineSelectionControl, "SelectedLineType")
            .OnDestinationEvent(_lineSelectionControl, "SelectedLineTypeChanged")
            .IgnoreComparison()
            .Bind());

            // BrushToColorConverter converts between the brush stored on the label object and the
            // DYMOColor the picker works with.
            Bindings.Add(
           Binding<DYMOColor>.Create()
            .FromSource(ViewModel, "LabelObject.StrokeBrush")
            .ToDestination(_lineColorControl, "CurrentSelectedColor")
            .WithConverter(new BrushToColorConverter())
            .Quiet()
            .Bind());

            // One way only: the colour picker is given the current label, and nothing it does is
            // written back to CurrentLabel.
            Bindings.Add(
            Binding<ILabel<ILayoutManager>>.Create()
            .FromSource(ViewModel, "CurrentLabel")
            .ToDestination(_lineColorControl, "Label")
            .OneWay()
            .Bind());

            Bindings.Add(
          Binding<EDashPattern>.Create()
           .FromSource(ViewModel, "LabelObject.DashPattern")
           .ToDestination(_linePatternComboBox, "SelectedItem")
           .Bind());

            // Only the widths 1, 3, 5 and 7 are offered. The same list instance populates the
            // combo box and builds the converter, so the converter's entries are exactly the items
            // the box shows.
            var formattedBorders = new List<FormattedBorderWidth>()
            {
                new FormattedBorderWidth(1),
                new FormattedBorderWidth(3),
                new FormattedBorderWidth(5),
                new FormattedBorderWidth(7),
            };
            // Each item's DisplayName property supplies the text shown in the combo box.
            _lineWidthComboBox.SetDataSource("DisplayName", formattedBorders);

            Bindings.Add(Binding<FormattedBorderWidth>.Create()
            .FromSource(ViewModel, "LabelObject.StrokeWidth")
            .ToDestination(_lineWidthComboBox, "SelectedItem")
            .WithConverter(new FormattedBorderWidthConverter(formattedBorders))
            .Bind());

            // The margin editor receives the label object but cannot replace it, because this
            // binding is one way.
            Bindings.Add(
            Binding<ILabelObject>.Create()
            .FromSource(ViewModel, "LabelObject")
            .ToDestination(_marginController, "LabelObject")
            .OneWay()
            .Bind());

			// adding command binding for LineSelectionControl's DoubleClickLine event
			Bindings.Add(
            CommandBinding.Create()
            .OnEvent(_lineSelectionControl, "DoubleClickLine")
            .Execute(ViewModel.AddLineCommand)
            .WithBoundParameter(_lineSelectionControl, "SelectedLineType")
            .Bind());
        }

        protected override void SetControlProperties()
        {
            #region TABS 

            // The options expander holds the line selection control and starts open; the layout
            // expander holds the layout view and starts collapsed.
            _optionsExpander.ContentView = _lineSelectionControl;
            _layoutExpander.ContentView = _layoutView;

            _optionsExpander.IsExpanded = true;
            _layoutExpander.IsExpanded = false;

            // With no Capabilities assigned the title is blank rather than failing.
            _lineTitleTextField.StringValue = Capabilities != null ? Capabilities.DisplayName : "";

            _layoutExpander.HeaderText = EditPropertiesLoc.Layout;
            _optionsExpander.HeaderText = EditPropertiesLoc.Options;

            _lineColorControl.Icon = "border-color-14";
            // The stroke picker hides the transparent choice, so a line cannot be given a
            // transparent colour from here.
            _lineColorControl.IsTransparentVisibility = false;
            _lineColorControl.PopOverPlacement = EPopOverPlacement.BottomLeft;

            #endregion tabs
        }

        /// <summary>
        /// Keeps a reference to the margin editor so InitializeBindings can bind to it. Other segue
        /// identifiers are ignored, and the "as" cast yields null if the destination is a different
        /// controller type.
        /// </summary>
        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            if(segue.Identifier == "MarginSegue")
            {
                _marginController = segue.DestinationController as MarginEditingViewController;
            }
        }

        #region Outlets

        [Outlet]
        ExpanderControl _layoutExpander { get; set; }

        [Outlet]
        NSView _layoutView { get; set; }

        [Outlet]
        ColorSelectionControl _lineColorControl { get; set; }

        [Outlet]
        DashPatternComboBox _linePatternComboBox { get; set; }

        [Outlet]
        LineSelectionControl _lineSelectionControl { get; set; }

        [Outlet]
        TitleTextField _lineTitleTextField { get; set; }

        [Outlet]
        FormattedBorderWidthComboBox _lineWidthComboBox { get; set; }

        [Outlet]
        ExpanderControl _optionsExpander { get; set; }

        /// <summary>
        /// Disposes each designer outlet and clears its reference. The null checks let a repeated
        /// call pass over outlets that were already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_layoutView != null)
            {
                _layoutView.Dispose();
                _layoutView = null;
            }

            if (_layoutExpander != null)
            {
                _layoutExpander.Dispose();
                _layoutExpander = null;
            }

            if (_lineColorControl != null)
            {
                _lineColorControl.Dispose();
                _lineColorControl = null;
            }

            if (_linePatternComboBox != null)
            {
                _linePatternComboBox.Dispose();
                _linePatternComboBox = null;
            }

            if (_lineSelectionControl != null)
            {
                _lineSelectionControl.Dispose();
                _lineSelectionControl = null;
            }

            if (_lineTitleTextField != null)
            {
                _lineTitleTextField.Dispose();
                _lineTitleTextField = null;
            }

            if (_lineWidthComboBox != null)
            {
                _lineWidthComboBox.Dispose();
                _lineWidthComboBox = null;
            }

            if (_optionsExpander != null)
            {
                _optionsExpander.Dispose();
                _optionsExpander = null;
            }
        }

        #endregion
    }
}
