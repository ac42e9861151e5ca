/*
 * Runs the macOS property panel for a barcode label object by connecting nib outlets to a
 * BarcodeLabelObjectViewModel. SetControlProperties sets localized text, styles, initial radio
 * states and the expander sections, and InitializeBindings links view model property paths to
 * controls. ViewDidAppear pushes the show-text and text-position state back onto the controls. A
 * barcode error travels from LabelObject.BarcodeError through a one-way binding into
 * CurrentBarcodeError, which updates the message label, raises CurrentBarcodeErrorChanged and
 * opens or collapses the error strip. Expander toggles resize the panel through ViewHeight, and
 * ReleaseDesignerOutlets disposes the outlets.
 */
using System;
using AppKit;
using CoreGraphics;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using DYMO.Application.Mac.ViewControllers;
using DYMO.Application.Mac.MVVM.Binding.Converters;
using DYMO.LabelAPI;
using DYMO.DCDesktop.Mac.CustomControls;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{
	/// <summary>
	/// Registers the class with the Objective-C runtime under this name, so a nib or storyboard can
	/// create it by that name.
	/// </summary>
	[Register("BarcodeObjectController")]
	public class BarcodeObjectController : BaseVMNoNewViewController<BarcodeLabelObjectViewModel>
	{
	    /// <summary>
	    /// Starts at the default value of BarcodeError, so the setter ignores a first assignment
	    /// equal to that default.
	    /// </summary>
	    private BarcodeError _currentBarcodeError;

        #region Constructors
        /// <summary>
        /// Used when the runtime wraps a native object that already exists; it calls the same
        /// Initialize as the other constructors.
        /// </summary>
        public BarcodeObjectController (nint handle) : base (handle)
		{
			Initialize();
		}

        /// <summary>
        /// Called when the controller is decoded from an archive such as a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public BarcodeObjectController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the nib named "BarcodeObject" from the main bundle, whose outlets fill the
        /// properties in the outlet region below.
        /// </summary>
        public BarcodeObjectController () : base ("BarcodeObject", NSBundle.MainBundle)
		{
			Initialize();
		}

		/// <summary>
		/// Shared by all three constructors; it has no body, so construction depends only on the
		/// base class.
		/// </summary>
		private void Initialize ()
		{

		}
		#endregion

        #region Properties

        /// <summary>
        /// Raised only from the CurrentBarcodeError setter, and only when the value actually
        /// changes.
        /// </summary>
        public event EventHandler CurrentBarcodeErrorChanged;

        /// <summary>
        /// Target of the one-way binding from LabelObject.BarcodeError in InitializeBindings, which
        /// finds it by the string "CurrentBarcodeError", so renaming it breaks that binding.
        /// </summary>
        public BarcodeError CurrentBarcodeError
        {
            get { return _currentBarcodeError; }
            set
            {
                // The equality check skips the event, label update and relayout when the binding
                // pushes the value already held.
                if (!value.Equals(_currentBarcodeError))
                {
                    _currentBarcodeError = value;
                    // Handlers run before the label text and strip height change, so they see the
                    // new value while the UI still shows the old one.
                    CurrentBarcodeErrorChanged?.Invoke(this, EventArgs.Empty);
                    // The text is set even for NO_ERROR; the zero-height strip from
                    // AdjustErrorContainer keeps it out of view.
                    _errorMessageLabel.StringValue = _currentBarcodeError.GetDisplayName();

                    AdjustErrorContainer();
                }
            }
        }
        #endregion //Properties

        #region Private Methods

        /// <summary>
        /// Shows or hides the error strip through its height constraint: 0 for NO_ERROR, 20 for any
        /// other value, enough for one line of the label.
        /// </summary>
        private void AdjustErrorContainer()
        {
            if (_currentBarcodeError.Equals(BarcodeError.NO_ERROR))
            {
                _errorViewHeightConstraint.Constant = 0f;
            }
            else
            {
                _errorViewHeightConstraint.Constant = 20f;
            }
        }

        #endregion //Private Methods

        /// <summary>
        /// Runs after the base setup; it sets the barcode section to expanded and the layout
        /// section to collapsed.
        /// </summary>
        protected override void SetControlProperties()
        {
            base.SetControlProperties();

            // expander controls
            _barcodeExpanderControl.HeaderText = EditPropertiesLoc.Properties;
            _barcodeExpanderControl.ContentView = _barcodeOptionsView;
            _barcodeExpanderControl.OnValueChangeScroll += ExpanderValueChanged;
            _barcodeExpanderControl.IsExpanded = true;

            _layoutExpanderControl.HeaderText = EditPropertiesLoc.Layout;
            _layoutExpanderControl.ContentView = _layoutOptionsView;
            _layoutExpanderControl.OnValueChangeScroll += ExpanderValueChanged;
            _layoutExpanderControl.IsExpanded = false;

			// properties section
			_barcodeDataLabel.StringValue = EditPropertiesLoc.BarcodeData;
            _barcodeDataLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);

            _showTextLabel.StringValue = EditPropertiesLoc.ShowText;
            _showTextLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);

            // character count label
            _characterCountLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyDisable);

            // text box properties
            _barcodeDataTextField.SetStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            // No focus ring; the rounded layer corners below frame the field.
            _barcodeDataTextField.FocusRingType = NSFocusRingType.None;
            // Needs the text field to be layer-backed, since Layer would otherwise be null here.
            _barcodeDataTextField.Layer.CornerRadius = 3f;

            //Hide specific text controls
            _textFormatEditCtrl.HideAutoTextSize();

            // Error-styled text for the message that CurrentBarcodeError writes.
            _errorMessageLabel.SetStyle(NSTextFieldExtension.EStyles.SmallBodyError);

            _aboveRadioButton.Title = EditPropertiesLoc.Above;
            _belowRadioButton.Title = EditPropertiesLoc.Below;

            // Only IsTextAbove is read here, and below gets the opposite state; ViewDidAppear
            // instead reads IsTextBelow for the second button.
            if (ViewModel.IsTextAbove)
            {
                _aboveRadioButton.State = NSCellStateValue.On;
                _belowRadioButton.State = NSCellStateValue.Off;
            }
            else
            {
                _aboveRadioButton.State = NSCellStateValue.Off;
                _belowRadioButton.State = NSCellStateValue.On;
            }

            // Matches the strip height to the stored error before any binding has set a value, so
            // it starts collapsed when the error is NO_ERROR.
            AdjustErrorContainer();
        }

		#region ViewDid/Will Appear/Disappear
		/*
		 * Based on documentation in Xamarin.iOS, use these methods to gracefully start and stop on the UIViewController:
		 * - ViewWillAppear: Called when the view is about to made visible. Default does nothing
		 * - ViewDidAppear: Called when the view has been fully transitioned onto the screen. Default does nothing
		 * - ViewWillDisappear: Called when the view is dismissed, covered or otherwise hidden. Default does nothing
		 * - ViewDidDisappear: Called after the view was dismissed, covered or otherwise hidden. Default does nothing
		 */
		public override void ViewDidAppear()
		{
			// The base appearance logic runs first; the lines below then overwrite whatever the
			// bindings left on these controls.
			base.ViewDidAppear();

            //Have to set manually b/c two-way binding with null ensures that it's false all the time
            _showTextToggleSwitch.Checked = ViewModel.ShowText;
            // 150 when text is shown and 0 when hidden, the same two values given to
            // BoolToNFloatConverter in InitializeBindings.
            _textSectionHeightConstraint.Constant = ViewModel.ShowText ? 150 : 0;
            // Each button follows its own flag, so if both flags are false, both buttons end up
            // off.
            _aboveRadioButton.State = ViewModel.IsTextAbove ? NSCellStateValue.On : NSCellStateValue.Off;
            _belowRadioButton.State = ViewModel.IsTextBelow ? NSCellStateValue.On : NSCellStateValue.Off;
		}
        #endregion //ViewDid/Will Appear/Disappear

		#region Binding
		/// <summary>
		/// Each binding is added to Bindings. Source paths are strings such as "LabelObject.Data",
		/// so the compiler does not check them when view model members are renamed.
		/// </summary>
		protected override void InitializeBindings()
		{
            // Two-way: picking a type in the combo box writes LabelObject.BarcodeType, and model
            // changes reselect the item.
            Bindings.Add(
				Binding<EBarcodeType>.Create()
					.FromSource(ViewModel, "LabelObject.BarcodeType")
					.ToDestination(_barcodeComboBox, nameof(_barcodeComboBox.SelectedItem))
					.Bind()
			);

		    // The text passes through StringToDataStringConverter between LabelObject.Data and the
		    // text field.
		    Bindings.Add(
		        Binding<string>.Create()
		            .FromSource(ViewModel, "LabelObject.Data")
		            .ToDestination(_barcodeDataTextField, nameof(_barcodeDataTextField.StringValue))
		            .WithConverter(new StringToDataStringConverter())
		            .Quiet()
		            .Bind()
		    );

		    // One-way display only: the label follows CharCountString and never writes back.
		    Bindings.Add(
				Binding<string>.Create()
				   .FromSource(ViewModel, "CharCountString")
				   .ToDestination(_characterCountLabel, nameof(_characterCountLabel.StringValue))
				   .OneWay()
				   .Bind()
			);

		    // Two-way between ShowText and the switch; ViewDidAppear also sets the switch directly
		    // from ShowText.
		    Bindings.Add(
		        Binding<bool>.Create()
		            .FromSource(ViewModel, "ShowText")
		            .ToDestination(_showTextToggleSwitch, nameof(_showTextToggleSwitch.Checked))
		            .Bind());

		    // A single bool-to-NSCellStateValue converter, shared by both radio button bindings.
		    IValueConverter<NSCellStateValue> boolToNSCellStateValueConverter = ValueConverterFactory<NSCellStateValue>.CreateValueConverter(typeof(NSCellStateValue), typeof(bool));

		    // Links IsTextAbove to the "above" button through the shared converter.
		    Bindings.Add(
		        Binding<NSCellStateValue>.Create()
		            .FromSource(ViewModel, "IsTextAbove")
		            .ToDestination(_aboveRadioButton, nameof(_aboveRadioButton.State))
		            .WithConverter(boolToNSCellStateValueConverter)
		            .Bind());

		    // Same as the binding above, for IsTextBelow and the "below" button.
		    Bindings.Add(
		        Binding<NSCellStateValue>.Create()
		            .FromSource(ViewModel, "IsTextBelow")
		            .ToDestination(_belowRadioButton, nameof(_belowRadioButton.State))
		            .WithConverter(boolToNSCellStateValueConverter)
		            .Bind());

            // Control to constraint with no view model in between: toggling the switch resizes the
            // text section at once.
            Bindings.Add(
		        Binding<nfloat>.Create()
		            .FromSource(_showTextToggleSwitch, nameof(_showTextToggleSwitch.Checked))
		            .ToDestination(_textSectionHeightConstraint, nameof(_textSectionHeightConstraint.Constant))
		            .WithConverter(new BoolToNFloatConverter(0, 150))
		            .OneWay()
		            .Bind());

            // One-way into this controller, so the controller never writes the error back to the
            // label object.
            Bindings.Add(
                Binding<BarcodeError>.Create()
                    .FromSource(ViewModel, "LabelObject.BarcodeError")
                    .ToDestination(this, "CurrentBarcodeError")
                    .OneWay()
                    .Bind()
            );

		    // Format textbox styles
		    Bindings.Add(
		        Binding<string>.Create()
		            .FromSource(ViewModel, "LabelObject.FontInfo.FontName")
		            .ToDestination(_textFormatEditCtrl, nameof(_textFormatEditCtrl.CurrentFontName))
		            .OnDestinationEvent(_textFormatEditCtrl, nameof(_textFormatEditCtrl.CurrentFontInfoChanged))
		            .Bind()
		    );

		    // One-way list of sizes offered by the format control; the selected size is bound
		    // separately, two-way, below.
		    Bindings.Add(
		        Binding<EnumerableCollection<string>>.Create()
		            .FromSource(ViewModel, "FontSizes")
		            .ToDestination(_textFormatEditCtrl, nameof(_textFormatEditCtrl.FontSizes))
		            .OneWay()
		            .Bind()
		    );

		    // OnDestinationEvent names the control event that marks a user change, here
		    // CurrentFontSizeChanged for the selected size.
		    Bindings.Add(
		        Binding<string>.Create()
		            .FromSource(ViewModel, "SelectedFontSize")
		            .ToDestination(_textFormatEditCtrl, nameof(_textFormatEditCtrl.CurrentFontSize))
		            .OnDestinationEvent(_textFormatEditCtrl, nameof(_textFormatEditCtrl.CurrentFontSizeChanged))
		            .Bind()
		    );
		   
		    // Bold, italic and underline all use the same CurrentFontStyleChanged event as their
		    // change signal from the control.
		    Bindings.Add(
		        Binding<bool>.Create()
		            .FromSource(ViewModel, "LabelObject.FontInfo.IsBold")
		            .ToDestination(_textFormatEditCtrl, nameof(_textFormatEditCtrl.IsBoldStyle))
		            .OnDestinationEvent(_textFormatEditCtrl, nameof(_textFormatEditCtrl.CurrentFontStyleChanged))
		            .Bind()
		    );

		    Bindings.Add(
		        Binding<bool>.Create()
		            .FromSource(ViewModel, "LabelObject.FontInfo.IsItalic")
		            .ToDestination(_textFormatEditCtrl, nameof(_textFormatEditCtrl.IsItalicStyle))
		            .OnDestinationEvent(_textFormatEditCtrl, nameof(_textFormatEditCtrl.CurrentFontStyleChanged))
		            .Bind()
		    );

		    Bindings.Add(
		        Binding<bool>.Create()
		            .FromSource(ViewModel, "LabelObject.FontInfo.IsUnderline")
		            .ToDestination(_textFormatEditCtrl, nameof(_textFormatEditCtrl.IsUnderlineStyle))
		            .OnDestinationEvent(_textFormatEditCtrl, nameof(_textFormatEditCtrl.CurrentFontStyleChanged))
		            .Bind()
		    );

		    // Two-way enum selection between LabelObject.BarcodeSize and the size combo box.
		    Bindings.Add(
                Binding<EBarcodeSize>.Create()
                    .FromSource(ViewModel, "LabelObject.BarcodeSize")
                    .ToDestination(_barcodeSizeComboBox, nameof(_barcodeSizeComboBox.SelectedItem))
                    .Bind()
            );

            // Two-way link between LabelObject.HorizontalAlignment and the segment control's
            // SelectedValueItem.
            Bindings.Add(
                Binding<EHorizAlignment>.Create()
                    .FromSource(ViewModel, "LabelObject.HorizontalAlignment")
                    .ToDestination(_horizAlignmentSegmentController, nameof(_horizAlignmentSegmentController.SelectedValueItem))
                    .Bind()
            );

            // Two-way link between LabelObject.Rotation and the rotation segment control.
            Bindings.Add(
                Binding<ERotation>.Create()
                    .FromSource(ViewModel, "LabelObject.Rotation")
                    .ToDestination(_rotationSegmentController, nameof(_rotationSegmentController.SelectedValueItem))
                    .Bind()
            );
        }

        /// <summary>
        /// Handles OnValueChangeScroll from both expanders. It adds the content height when a
        /// section opens and subtracts it when it closes: a 120-point view adds 120 on expand and
        /// removes 120 on collapse.
        /// </summary>
        private void ExpanderValueChanged(object sender, EventArgs e)
        {
            // Senders that are not ExpanderControl give null here and leave ViewHeight unchanged.
            ExpanderControl expander = sender as ExpanderControl;

            if (expander != null)
            {
                // Reads IsExpanded after the toggle, so the sign follows the new state and the
                // height comes from the content view's current frame.
                ViewHeight += (expander.IsExpanded ? 1 : -1) * (float)expander.ContentView.Frame.Size.Height;
            }
        }

        #region Men's Teeth

        /// <summary>
        /// Outlets are filled from the nib connections, and each property name must match its
        /// connection.
        /// </summary>
        [Outlet]
        NSButton _aboveRadioButton { get; set; }

        [Outlet]
        BarcodeComboBox _barcodeComboBox { get; set; }

        [Outlet]
        NSTextField _barcodeDataLabel { get; set; }

        [Outlet]
        NSTextField _barcodeDataTextField { get; set; }

        [Outlet]
        ExpanderControl _barcodeExpanderControl { get; set; }

        [Outlet]
        NSView _barcodeOptionsView { get; set; }

        [Outlet]
        BarcodeSizeComboBox _barcodeSizeComboBox { get; set; }

        [Outlet]
        TitleTextField _barcodeTitle { get; set; }

        [Outlet]
        NSButton _belowRadioButton { get; set; }

        [Outlet]
        NSTextField _characterCountLabel { get; set; }

        [Outlet]
        NSTextField _errorMessageLabel { get; set; }

        [Outlet]
        NSView _errorView { get; set; }

        [Outlet]
        NSLayoutConstraint _errorViewHeightConstraint { get; set; }

        [Outlet]
        HorizontalAlignmentSegmentControl _horizAlignmentSegmentController { get; set; }

        [Outlet]
        ExpanderControl _layoutExpanderControl { get; set; }

        [Outlet]
        NSView _layoutOptionsView { get; set; }

        [Outlet]
        RotationSegmentedControl _rotationSegmentController { get; set; }

        [Outlet]
        NSTextField _showTextLabel { get; set; }

        [Outlet]
        ToggleSwitch _showTextToggleSwitch { get; set; }

        [Outlet]
        TextFormatEditingControl _textFormatEditCtrl { get; set; }

        [Outlet]
        NSView _textSectionCustomView { get; set; }

        [Outlet]
        NSLayoutConstraint _textSectionHeightConstraint { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears it to null, so a second call finds only
        /// nulls and does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets() {
            if (_aboveRadioButton != null) {
                _aboveRadioButton.Dispose ();
                _aboveRadioButton = null;
            }

            if (_barcodeComboBox != null) {
                _barcodeComboBox.Dispose ();
                _barcodeComboBox = null;
            }

            if (_barcodeDataLabel != null) {
                _barcodeDataLabel.Dispose ();
                _barcodeDataLabel = null;
            }

            if (_barcodeDataTextField != null) {
                _barcodeDataTextField.Dispose ();
                _barcodeDataTextField = null;
            }

            if (_barcodeExpanderControl != null) {
                _barcodeExpanderControl.Dispose ();
                _barcodeExpanderControl = null;
            }

            if (_barcodeOptionsView != null) {
                _barcodeOptionsView.Dispose ();
                _barcodeOptionsView = null;
            }

            if (_barcodeSizeComboBox != null) {
                _barcodeSizeComboBox.Dispose ();
                _barcodeSizeComboBox = null;
            }

            if (_barcodeTitle != null) {
                _barcodeTitle.Dispose ();
                _barcodeTitle = null;
            }

            if (_belowRadioButton != null) {
                _belowRadioButton.Dispose ();
                _belowRadioButton = null;
            }

            if (_characterCountLabel != null) {
                _characterCountLabel.Dispose ();
                _characterCountLabel = null;
            }

            if (_errorMessageLabel != null) {
                _errorMessageLabel.Dispose ();
                _errorMessageLabel = null;
            }

            if (_errorView != null) {
                _errorView.Dispose ();
                _errorView = null;
            }

            if (_errorViewHeightConstraint != null) {
                _errorViewHeightConstraint.Dispose ();
                _errorViewHeightConstraint = null;
            }

            if (_horizAlignmentSegmentController != null) {
                _horizAlignmentSegmentController.Dispose ();
                _horizAlignmentSegmentController = null;
            }

            if (_layoutExpanderControl != null) {
                _layoutExpanderControl.Dispose ();
                _layoutExpanderControl = null;
            }

            if (_layoutOptionsView != null) {
                _layoutOptionsView.Dispose ();
                _layoutOptionsView = null;
            }

            if (_rotationSegmentController != null) {
                _rotationSegmentController.Dispose ();
                _rotationSegmentController = null;
            }

            if (_showTextLabel != null) {
                _showTextLabel.Dispose ();
                _showTextLabel = null;
            }

            if (_showTextToggleSwitch != null) {
                _showTextToggleSwitch.Dispose ();
                _showTextToggleSwitch = null;
            }

            if (_textSectionCustomView != null) {
                _textSectionCustomView.Dispose ();
                _textSectionCustomView = null;
            }

            if (_textSectionHeightConstraint != null) {
                _textSectionHeightConstraint.Dispose ();
                _textSectionHeightConstraint = null;
            }

            if (_textFormatEditCtrl != null) {
                _textFormatEditCtrl.Dispose ();
                _textFormatEditCtrl = null;
            }
        }
		#endregion
		#endregion
	}
}
