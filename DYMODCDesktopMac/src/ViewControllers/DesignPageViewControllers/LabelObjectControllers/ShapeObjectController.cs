/*
 * Edits a shape label object by binding its shape type, stroke and fill colours, dash pattern,
 * stroke width and rotation to the outlet controls. The rotation control is shown only while the
 * label object reports rotation as enabled. A double-click in the shape selection control runs
 * AddShapeCommand with the selected shape type. SetControlProperties also copies the current shape
 * type straight into the selection control, styles the title and both colour pickers, and
 * subscribes to dash pattern changes. That handler raises any stroke width below 1 to 1 before it
 * applies the newly chosen pattern.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Converters;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{

    [Register("ShapeObjectController")]
    public class ShapeObjectController : BaseVMNoNewViewController<ShapeLabelObjectViewModel>
	{
        /// <summary>
        /// Supplies the title text; when it is null the title is set to an empty string.
        /// </summary>
        public ILabelObjectCapabilities Capabilities { get; set; }

        #region Constructors

        // Called when created from unmanaged code
        public ShapeObjectController(nint handle) : base(handle)
		{
			Initialize();

		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ShapeObjectController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public ShapeObjectController() : base("ShapeObject", NSBundle.MainBundle)
		{
			Initialize();
        }

        void Initialize()
        {

        }

        #endregion

        #region OVERRIDES

        protected override void InitializeBindings()
        {
            // Two-way binding; the control's SelectedShapeTypeChanged event tells the binding when
            // the user has picked another shape.
            Bindings.Add(
            Binding<EShapeType>.Create()
            .FromSource(ViewModel, "LabelObject.ShapeType")
            .ToDestination(_shapeSelectionControl, "SelectedShapeType")
            .OnDestinationEvent(_shapeSelectionControl, "SelectedShapeTypeChanged")
            .Bind());

            // The stroke and fill pickers each receive CurrentLabel through their own one-way
            // binding, so neither picker can change the label.
            Bindings.Add(
            Binding<ILabel<ILayoutManager>>.Create()
            .FromSource(ViewModel, "CurrentLabel")
            .ToDestination(_strokeColorControl, "Label")
            .OneWay()
            .Bind());

            // Converts the label object's stroke brush to the DYMOColor shown by the stroke
            // picker, and converts picked colours back into a brush.
            Bindings.Add(
            Binding<DYMOColor>.Create()
            .FromSource(ViewModel, "LabelObject.StrokeBrush")
            .ToDestination(_strokeColorControl, "CurrentSelectedColor")
            .WithConverter(new BrushToColorConverter())
            .IgnoreComparison()
            .Quiet()
            .Bind());

            // The dash pattern is also written by SelectedDashChanged, so a selection reaches the
            // view model both through this binding and through that handler.
            Bindings.Add(
           Binding<EDashPattern>.Create()
            .FromSource(ViewModel, "LabelObject.DashPattern")
            .ToDestination(_dashPatternComboBox, "SelectedItem")
            .Bind());

            Bindings.Add(
            Binding<ILabel<ILayoutManager>>.Create()
            .FromSource(ViewModel, "CurrentLabel")
            .ToDestination(_fillColorControl, "Label")
            .OneWay()
            .Bind());

            // Set before the fill binding is created and set again in SetControlProperties, so the
            // fill picker offers transparent while the stroke picker does not.
            _fillColorControl.IsTransparentVisibility = true;
            Bindings.Add(Binding<DYMOColor>.Create()
            .FromSource(ViewModel, "LabelObject.FillBrush")
            .ToDestination(_fillColorControl, "CurrentSelectedColor")
            .WithConverter(new BrushToColorConverter())
            .IgnoreComparison()
            .Quiet()
            .Bind());

            // Offers the same four widths as the line editor. The converter is built from this
            // same list instance, so it maps against exactly the items in the box.
            var formattedBorders = new List<FormattedBorderWidth>()
            {
                new FormattedBorderWidth(1),
                new FormattedBorderWidth(3),
                new FormattedBorderWidth(5),
                new FormattedBorderWidth(7),
            };
            _lineWidthComboBox.SetDataSource("DisplayName", formattedBorders);

            Bindings.Add(Binding<FormattedBorderWidth>.Create()
           .FromSource(ViewModel, "LabelObject.StrokeWidth")
           .ToDestination(_lineWidthComboBox, "SelectedItem")
           .WithConverter(new FormattedBorderWidthConverter(formattedBorders))
           .Bind());

            Bindings.Add(
            Binding<ERotation>.Create()
            .FromSource(ViewModel, "LabelObject.Rotation")
            .ToDestination(_rotationControl, "SelectedValueItem")
            .Bind());

            // InverseBoolConverter flips the flag: when RotationEnabled is true, Hidden is false
            // and the control is visible; when it is false, the control is hidden.
            Bindings.Add(
            Binding<bool>.Create()
            .FromSource(ViewModel, "LabelObject.RotationEnabled")
            .ToDestination(_rotationControl, "Hidden")
            .WithConverter(new InverseBoolConverter())
            .OneWay()
            .Bind());

            // Double-clicking a shape executes AddShapeCommand, passing the selection control's
            // current SelectedShapeType as the command parameter.
            Bindings.Add(
            CommandBinding.Create()
            .OnEvent(_shapeSelectionControl, "DoubleClickShape")
            .Execute(ViewModel.AddShapeCommand)
            .WithBoundParameter(_shapeSelectionControl, "SelectedShapeType")
            .Bind());
        }

        protected override void SetControlProperties()
        {
            // Runs the base class setup before the shape-specific setup below.
            base.SetControlProperties();
            #region Shape Tab

            // Pushes the shape type straight into the control as well as through the binding. This
            // line dereferences ViewModel.LabelObject, so LabelObject must be non-null by the time
            // this method runs.
            _shapeSelectionControl.SelectedShapeType = ViewModel.LabelObject.ShapeType;

            _shapeTitle.StringValue = Capabilities != null ? Capabilities.DisplayName : "";

            // Title style with a transparent background and the standard text colour.
            _shapeTitle.SetLabelStyle(NSTextFieldExtension.EStyles.Title, UIColors.Transparent, UIColors.TextColor );
            _shapeExpander.ContentView = _shapeSelectionControl;
            _shapeExpander.IsExpanded = true;
            _shapeExpander.HeaderText = EditPropertiesLoc.Options;

            _layoutExpander.ContentView = _layoutView;
            _layoutExpander.IsExpanded = false;
            _layoutExpander.HeaderText = EditPropertiesLoc.Layout;

            ////set the color selection things

            _strokeColorControl.Icon = "border-color-14";
            _strokeColorControl.IsTransparentVisibility = false;
            _strokeColorControl.PopOverPlacement = EPopOverPlacement.BottomLeft;

            // The fill picker opens its popover to the bottom right, while the stroke picker opens
            // to the bottom left.
            _fillColorControl.Icon = "fill-14";
            _fillColorControl.IsTransparentVisibility = true;
            _fillColorControl.PopOverPlacement = EPopOverPlacement.BottomRight;

            // Routes every dash selection through SelectedDashChanged, which runs alongside the
            // DashPattern binding.
            _dashPatternComboBox.SelectedItemChanged += SelectedDashChanged;

            #endregion Shapes tab
        }

        /// <summary>
        /// Adjusts the width before applying the pattern. For example, a stroke width of 0.5
        /// becomes 1 and then the new pattern is set, while a width of 3 is left unchanged and only
        /// the pattern changes.
        /// </summary>
        void SelectedDashChanged(object sender, EventArgs e)
        {
            if (ViewModel.LabelObject.StrokeWidth < 1f)
            {
                ViewModel.LabelObject.StrokeWidth = 1f;
            }

            ViewModel.LabelObject.DashPattern = _dashPatternComboBox.SelectedItem;
        }

        #endregion

        #region Outlets

        [Outlet]
        DashPatternComboBox _dashPatternComboBox { get; set; }

        [Outlet]
        ColorSelectionControl _fillColorControl { get; set; }

        [Outlet]
        ExpanderControl _layoutExpander { get; set; }

        [Outlet]
        NSView _layoutView { get; set; }

        [Outlet]
        FormattedBorderWidthComboBox _lineWidthComboBox { get; set; }

        [Outlet]
        RotationSegmentedControl _rotationControl { get; set; }

        [Outlet]
        ExpanderControl _shapeExpander { get; set; }

        [Outlet]
        ShapeSelectionControl _shapeSelectionControl { get; set; }

        [Outlet]
        NSTextField _shapeTitle { get; set; }

        [Outlet]
        ColorSelectionControl _strokeColorControl { get; set; }

        /// <summary>
        /// Disposes each designer outlet and nulls its reference; on a repeated call the null
        /// checks skip outlets that were already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_shapeExpander != null)
            {
                _shapeExpander.Dispose();
                _shapeExpander = null;
            }

            if (_shapeSelectionControl != null)
            {
                _shapeSelectionControl.Dispose();
                _shapeSelectionControl = null;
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

            if (_strokeColorControl != null)
            {
                _strokeColorControl.Dispose();
                _strokeColorControl = null;
            }

            if (_fillColorControl != null)
            {
                _fillColorControl.Dispose();
                _fillColorControl = null;
            }

            if (_dashPatternComboBox != null)
            {
                _dashPatternComboBox.Dispose();
                _dashPatternComboBox = null;
            }

            if (_lineWidthComboBox != null)
            {
                _lineWidthComboBox.Dispose();
                _lineWidthComboBox = null;
            }

            if (_rotationControl != null)
            {
                _rotationControl.Dispose();
                _rotationControl = null;
            }

            if (_shapeTitle != null)
            {
                _shapeTitle.Dispose();
                _shapeTitle = null;
            }
        }

        #endregion
    }
}
