/*
 * Builds the macOS property panel for a date/time label object. Storyboard segues hand three child
 * controllers to PrepareForSegue: date/time options, border editing and text formatting.
 * SetControlProperties then sets up three collapsible sections and passes the options height
 * constraint to the options child. InitializeBindings connects the view model to the children and
 * the rotation control. Both methods use the child fields without null checks, and those fields
 * are assigned only in PrepareForSegue. Toggling any section grows or shrinks ViewHeight by that
 * section's content height.
 */
using System;
using DYMO.Application.Mac.ViewControllers;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using Foundation;
using AppKit;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.ViewModels;
using DYMO.CrossPlatform.Common.MVVM.Binding;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{

    [Register ("DatetimeObjectController")]
    public class DatetimeObjectController : BaseVMNoNewViewController<DateTimeLabelObjectViewModel>
    {
        /// <summary>
        /// Supplies the panel title through DisplayName; when it is null the title is left empty.
        /// </summary>
        public ILabelObjectCapabilities Capabilities { get; set; }

        /// <summary>
        /// Child controllers are captured in PrepareForSegue and then reused by
        /// SetControlProperties and InitializeBindings.
        /// </summary>
        private DateTimeOptionsViewController _datetimeOptionsVC;
        private BorderEditingViewController _borderEditingController;
        private TextFormatEditingController _textFormatEditingVC;

        [Outlet]
        private TitleTextField _datetimeTitle { get; set; }

        [Outlet]
        private ExpanderControl _formatExpanderCtrl { get; set; }

        [Outlet]
        private ExpanderControl _layoutExpanderCtrl { get; set; }

        [Outlet]
        private NSView _layoutView { get; set; }

        [Outlet]
        private NSView _optionsContentView { get; set; }

        [Outlet]
        private ExpanderControl _optionsExpanderCtrl { get; set; }

        [Outlet]
        private NSLayoutConstraint _optionsHeightConstraint { get; set; }

        [Outlet]
        private RotationSegmentedControl _rotationSegmCtrl { get; set; }

        [Outlet]
        private NSView _textFormatContainerView { get; set; }

        public DatetimeObjectController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public DatetimeObjectController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        public DatetimeObjectController () : base ("DatetimeObject", NSBundle.MainBundle)
        {
            Initialize ();
        }

        void Initialize ()
        {

        }

        protected override void SetControlProperties ()
        {
            base.SetControlProperties ();

            _datetimeTitle.StringValue = Capabilities != null ? Capabilities.DisplayName : "";
            _datetimeTitle.SetLabelStyle (NSTextFieldExtension.EStyles.Title,
                                          UIColors.Transparent,
                                          UIColors.TextColor);

			_optionsExpanderCtrl.HeaderText = EditPropertiesLoc.Options;
			_optionsExpanderCtrl.ContentView = _optionsContentView;
            // All three sections share one handler, so expanding or collapsing any of them adjusts
            // ViewHeight the same way.
            _optionsExpanderCtrl.OnValueChangeScroll += ExpanderValueChanged;
            _optionsExpanderCtrl.IsExpanded = true;

            _formatExpanderCtrl.HeaderText = EditPropertiesLoc.Format;
            _formatExpanderCtrl.ContentView = _textFormatContainerView;
            _formatExpanderCtrl.OnValueChangeScroll += ExpanderValueChanged;
            _formatExpanderCtrl.IsExpanded = false;

            _layoutExpanderCtrl.HeaderText = EditPropertiesLoc.Layout;
            _layoutExpanderCtrl.ContentView = _layoutView;
            _layoutExpanderCtrl.OnValueChangeScroll += ExpanderValueChanged;
            _layoutExpanderCtrl.IsExpanded = false;

            // Hands the outlet constraint to the options child; this throws if the options segue
            // has not already set _datetimeOptionsVC.
            _datetimeOptionsVC.HeightConstraint = _optionsHeightConstraint;
        }

        protected override void InitializeBindings ()
        {
            // The source is this controller's own ViewModel property rather than a path inside it,
            // so the text format child follows when the whole view model is replaced.
            Bindings.Add(Binding<BaseTextLabelObjectViewModel<IDateTimeObject>>.Create().FromSource(this, "ViewModel").ToDestination(_textFormatEditingVC, "TextViewModel").OneWay().Bind()); 
            Bindings.Add(Binding<IDateTimeObject>.Create().FromSource(ViewModel, "LabelObject").ToDestination(_datetimeOptionsVC, "CurrentLabelObject").OneWay().Bind()); 
            // This is the only binding here without OneWay. OnDestinationEvent names the control
            // event through which a user's rotation choice is pushed back into
            // LabelObject.Rotation.
            Bindings.Add(Binding<ERotation>.Create().FromSource(ViewModel, "LabelObject.Rotation").ToDestination(_rotationSegmCtrl, "SelectedValueItem").OnDestinationEvent(_rotationSegmCtrl, "OnValueChanged").Bind());
            // The border child gets the label object and the current label from these bindings as
            // well as directly in PrepareForSegue, so it holds values before the bindings exist.
            Bindings.Add(Binding<ISupportsBorder>.Create().FromSource(ViewModel, "LabelObject").ToDestination(_borderEditingController, "BorderContext").OneWay().Bind());
            Bindings.Add(Binding<ILabel<ILayoutManager>>.Create().FromSource(ViewModel, "CurrentLabel").ToDestination(_borderEditingController, "Label").OneWay().Bind());
        }

        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            // Identifiers must match the storyboard segue names; a segue with any other identifier
            // is ignored.
            switch (segue.Identifier)
            {
                case "datetimeOptionsSegue" :
                    // The as cast yields null if the destination has a different type, and the
                    // next line would then throw.
                    _datetimeOptionsVC = segue.DestinationController as DateTimeOptionsViewController;
                    _datetimeOptionsVC.VM = ViewModel;
                    break;
                case "borderEditingSegue":
                    _borderEditingController = segue.DestinationController as BorderEditingViewController;
                    _borderEditingController.BorderContext = ViewModel.LabelObject;
                    _borderEditingController.Label = ViewModel.CurrentLabel;
                    break;
                case "textEditingSegue":
                    _textFormatEditingVC = segue.DestinationController as TextFormatEditingController;
                    break;
            }
        }

        private void ExpanderValueChanged(object sender, EventArgs e)
        {
            var expander = sender as ExpanderControl;
            if (expander != null)
            {
                // Adds the content height on expand and subtracts it on collapse: a 120-point
                // section adds 120, then takes 120 away. The totals only cancel if the content
                // frame height is the same at both toggles.
                ViewHeight += (expander.IsExpanded ? 1 : -1) * (float)expander.ContentView.Frame.Size.Height;
            }
        }

        /// <summary>
        /// Disposes each outlet and nulls it, so a repeated call skips outlets that are already
        /// released; the three child controllers are not touched here.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (_datetimeTitle != null) {
                _datetimeTitle.Dispose ();
                _datetimeTitle = null;
            }

            if (_formatExpanderCtrl != null) {
                _formatExpanderCtrl.Dispose ();
                _formatExpanderCtrl = null;
            }

            if (_layoutExpanderCtrl != null) {
                _layoutExpanderCtrl.Dispose ();
                _layoutExpanderCtrl = null;
            }

            if (_layoutView != null) {
                _layoutView.Dispose ();
                _layoutView = null;
            }

            if (_optionsContentView != null) {
                _optionsContentView.Dispose ();
                _optionsContentView = null;
            }

            if (_optionsExpanderCtrl != null) {
                _optionsExpanderCtrl.Dispose ();
                _optionsExpanderCtrl = null;
            }

            if (_optionsHeightConstraint != null) {
                _optionsHeightConstraint.Dispose ();
                _optionsHeightConstraint = null;
            }

            if (_rotationSegmCtrl != null) {
                _rotationSegmCtrl.Dispose ();
                _rotationSegmCtrl = null;
            }

            if (_textFormatContainerView != null) {
                _textFormatContainerView.Dispose ();
                _textFormatContainerView = null;
            }
        }
    }
}
