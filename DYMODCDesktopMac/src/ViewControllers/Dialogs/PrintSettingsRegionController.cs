/*
 * Runs the Mac print-settings dialog, linking a PrintRegionViewModel to the controls loaded from
 * the nib. InitializeBindings ties view-model properties to the outlets and then calls
 * InitializeControlSettings. That method applies the localized strings, colors, fonts and stepper
 * limits, and attaches the button and radio handlers. The close and cancel buttons run
 * CloseCommand, while the print button is tied to PrintCommand through a command binding. The
 * range radios share one handler, which keeps the custom-range text field, its error state and the
 * print button consistent with the view model.
 */
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using System;

using Foundation;
using AppKit;
using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.CustomControls;
using CoreGraphics;
using CoreAnimation;
using DYMO.Application.Mac.ViewControllers;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.Helpers;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
    #region Class PrintSettings - definition

    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so the nib and native code
    /// can create and find it.
    /// </summary>
    [Register("PrintSettingsRegionController")]
    public class PrintSettingsRegionController : BaseVMNoNewViewController<PrintRegionViewModel>
    {
        #region region constructors

        /// <summary>
        /// Used when the native side already holds the object by its handle.
        /// </summary>
        public PrintSettingsRegionController(nint handle) : base(handle) { Initialize(); }

        /// <summary>
        /// Used when the controller is unarchived from a nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public PrintSettingsRegionController(NSCoder coder) : base(coder) { Initialize(); }

        /// <summary>
        /// Loads its view from the nib named "PrintSettingsRegion" in the main bundle.
        /// </summary>
        public PrintSettingsRegionController() : base("PrintSettingsRegion", NSBundle.MainBundle) { Initialize(); }

        /// <summary>
        /// Every constructor calls this hook, though it does nothing yet.
        /// </summary>
        void Initialize()
        {

        }


        #endregion

        #region overrides


        #endregion

        #region outlets

        // TOP part
        [Outlet] NSButton _closeButton { get; set; }
        /// <summary>
        /// Outlets are connected from the nib and stay null until the view has loaded, so the setup
        /// methods below must run only after that.
        /// </summary>
        [Outlet] NSTextField _headerLabel { get; set; }

        // Left part
        [Outlet] NSTextField _copiesLabel { get; set; }
        /// <summary>
        /// Custom stepper whose Value is bound to NumCopies. Its limits of 1 to 99 are set in
        /// InitializeControlSettings.
        /// </summary>
        [Outlet] IntegerUpDown _copiesStepper { get; set; }
        [Outlet] NSTextField _mirrorLabel { get; set; }
        [Outlet] ToggleSwitch _mirrorToggle { get; set; }
        [Outlet] NSTextField _qualityLabel { get; set; }
        [Outlet] PrintQualityComboBox _qualityCombo { get; set; }
        [Outlet] NSTextField _rangeLabel { get; set; }
        [Outlet] NSButton _allRangeRadio { get; set; }
        [Outlet] NSButton _currentRangeRadio { get; set; }
        [Outlet] NSButton _customRangeRadio { get; set; }

        // Print Range part
        [Outlet] NSTextField _customRangeTextField { get; set; }
        /// <summary>
        /// This is a text field, not a flag: it shows the invalid-range message, and a binding
        /// makes it visible only when PrintRangeHasErrors is true.
        /// </summary>
        [Outlet] NSTextField _printRangeHasErrors { get; set; }
        [Outlet] NSImageView _printRangeErrorImage { get; set; }


        [Outlet] NSTextField _collateLabel { get; set; }
        [Outlet] ToggleSwitch _collateToggle { get; set; }

        // Middle part
        [Outlet] LabelViewerControl _labelViewer { get; set; }
        [Outlet] NSTextField _errorString { get; set; }
        [Outlet] NSImageView _errorImage { get; set; }

        // Bottom part
        [Outlet] DYMOButton _cancelButton { get; set; }
        [Outlet] DYMOButton _printButton { get; set; }

        /// <summary>
        /// Styling gives layer backgrounds to _topBox, _leftBox, _bottomBox and _previewBox;
        /// _rangeBox and _collateBox are only released.
        /// </summary>
        [Outlet] NSBox _topBox { get; set; }
        [Outlet] NSBox _leftBox { get; set; }
        [Outlet] NSBox _bottomBox { get; set; }
        [Outlet] NSBox _previewBox { get; set; }
        [Outlet] NSBox _rangeBox { get; set; }
        [Outlet] NSBox _collateBox { get; set; }

        #endregion
        #region bindings init

        /// <summary>
        /// Each binding is added to Bindings. The bindings are created first, and the control setup
        /// runs at the end, after every binding exists.
        /// </summary>
        protected override void InitializeBindings()
        {

            // Display only: the preview shows the view model's current label.
            Bindings.Add(Binding<ILabel<ILayoutManager>>
                .Create()
                .FromSource(ViewModel, "CurrentLabel")
                .ToDestination(_labelViewer, "Label")
                .OneWay()
                .Bind());
            // A null PrinterError becomes an empty string, so the text field is given a string
            // rather than null.
            Bindings.Add(Binding<string>
                .Create()
                .FromSource(ViewModel, "PrinterError")
                .ToDestination(_errorString, "StringValue")
                .WithConverter(new NullToEmptyStringConverter())
                .OneWay()
                .Bind());
            // Hides the error icon when PrinterError is empty, so the icon appears only alongside
            // an error message.
            Bindings.Add(Binding<bool>
                .Create()
                .FromSource(ViewModel, "PrinterError")
                .ToDestination(_errorImage, "Hidden")
                .WithConverter(new IsEmptyStringConverter())
                .OneWay()
                .Bind());
            // Unlike the display-only bindings, this one leaves out OneWay. The bindings for the
            // radios, toggles and quality combo do the same.
            Bindings.Add(Binding<int>
                .Create()
                .FromSource(ViewModel, "NumCopies")
                .ToDestination(_copiesStepper, "Value")
                .Bind());
            // Each range radio is tied to its own view-model flag, which BoolToCellStateConverter
            // maps to an On or Off cell state.
            Bindings.Add(Binding<NSCellStateValue>
                .Create()
                .FromSource(ViewModel, "PrintAll")
                .ToDestination(_allRangeRadio, "State")
                .WithConverter(new BoolToCellStateConverter(false))
                .Bind());
            Bindings.Add(Binding<NSCellStateValue>
                .Create()
                .FromSource(ViewModel, "PrintCurrent")
                .ToDestination(_currentRangeRadio, "State")
                .WithConverter(new BoolToCellStateConverter(false))
                .Bind());
            Bindings.Add(Binding<NSCellStateValue>
                .Create()
                .FromSource(ViewModel, "PrintRange")
                .ToDestination(_customRangeRadio, "State")
                .WithConverter(new BoolToCellStateConverter(false))
                .Bind());

            // The custom-range field is enabled only while PrintRange is true.
            // RangeRadio_Activated also sets Enabled directly.
            Bindings.Add(Binding<bool>
                .Create()
                .FromSource(ViewModel, "PrintRange")
                .ToDestination(_customRangeTextField, "Enabled")
                .OneWay()
                .Bind());
            // The direction is reversed here: the text field is the source, and the Changed event
            // pushes the field's text into PrintRangeText as it changes.
            Bindings.Add(Binding<string>
                .Create()
                .FromSource(_customRangeTextField, "StringValue")
                .ToDestination(ViewModel, "PrintRangeText")
                .OnSourceEvent(_customRangeTextField, "Changed")
                .Bind());

            // InverseBoolConverter flips the flag, so PrintRangeHasErrors = true gives Hidden =
            // false and the invalid-range message shows.
            Bindings.Add(Binding<bool>
                .Create()
                .FromSource(ViewModel, "PrintRangeHasErrors")
                .ToDestination(_printRangeHasErrors, "Hidden")
                .WithConverter(new InverseBoolConverter())
                .OneWay()
                .Bind());

            // Same inversion for the error icon, so the message and the icon appear and disappear
            // together.
            Bindings.Add(Binding<bool>
                .Create()
                .FromSource(ViewModel, "PrintRangeHasErrors")
                .ToDestination(_printRangeErrorImage, "Hidden")
                .WithConverter(new InverseBoolConverter())
                .OneWay()
                .Bind());

            // IsMirrored drives the toggle here and the preview's mirroring in the next binding,
            // so flipping the toggle should mirror the preview.
            Bindings.Add(Binding<bool>
                .Create()
                .FromSource(ViewModel, "IsMirrored")
                .ToDestination(_mirrorToggle, "Checked")
                .Bind());
            Bindings.Add(Binding<bool>
                .Create()
                .FromSource(ViewModel, "IsMirrored")
                .ToDestination(_labelViewer, "IsMirrored")
                .OneWay()
                .Bind());

            // Passes ShowHighSpeedOption to the quality combo so it can offer or leave out that
            // choice.
            Bindings.Add(Binding<bool>
                .Create()
                .FromSource(ViewModel, "ShowHighSpeedOption")
                .ToDestination(_qualityCombo, "ShowHighSpeedOption")
                .OneWay()
                .Bind());

            // Converts the copy count to the collate toggle's Enabled state: 1 copy gives false,
            // and 2 or more give true.
            Bindings.Add(Binding<bool>
                .Create()
                .FromSource(ViewModel, "NumCopies")
                .ToDestination(_collateToggle, "Enabled")
                .WithConverter(new IntOneToBoolConverter())
                .OneWay()
                .Bind());
            Bindings.Add(Binding<bool>
                .Create()
                .FromSource(ViewModel, "Collate")
                .ToDestination(_collateToggle, "Checked")
                .Bind());

            // The selected quality is exchanged as a string item of the combo.
            Bindings.Add(Binding<string>
                .Create()
                .FromSource(ViewModel, "PrintQuality")
                .ToDestination(_qualityCombo, "SelectedItem")
                .Bind());

            // The quality label and combo are hidden unless IsLabelwriterPrinter is true.
            Bindings.Add(Binding<bool>
                .Create()
                .FromSource(ViewModel, "IsLabelwriterPrinter")
                .ToDestination(_qualityLabel, "Hidden")
                .WithConverter(new InverseBoolConverter())
                .Bind());
            Bindings.Add(Binding<bool>
                .Create()
                .FromSource(ViewModel, "IsLabelwriterPrinter")
                .ToDestination(_qualityCombo, "Hidden")
                .WithConverter(new InverseBoolConverter())
                .Bind());

            // Form Accepted
            Bindings.Add(CommandBinding
                .Create()
                .When(_printButton)
                .Execute(ViewModel.PrintCommand)
                .Bind());

            // Runs after all bindings are set up; the direct assignments in it can overwrite the
            // values the bindings have just pushed.
            InitializeControlSettings();
        }

        /// <summary>
        /// Strings come first, then layer colors, fonts, limits, preview size, handlers and radio
        /// appearance.
        /// </summary>
        void InitializeControlSettings()
        {
            // Sets the localized texts before styling.
            InitializeStrings();

            // WantsLayer must be true before Layer is touched, so that AppKit gives the view a
            // backing layer to color and round.
            View.WantsLayer = true;
            // The root view gets the main UI color and 5-point rounded corners.
            View.Layer.BackgroundColor = UIColors.UIMain.CGColor;
            View.Layer.CornerRadius = 5;

            // UI colors
            _topBox.WantsLayer = true;
            // The top strip uses the same color as the root view, while the left and bottom panels
            // use the detail color.
            _topBox.Layer.BackgroundColor = UIColors.UIMain.CGColor;

            _leftBox.WantsLayer = true;
            _leftBox.Layer.BackgroundColor = UIColors.UIDetailColor.CGColor;

            _bottomBox.WantsLayer = true;
            _bottomBox.Layer.BackgroundColor = UIColors.UIDetailColor.CGColor;

            _previewBox.WantsLayer = true;
            // The preview area gets its own background color.
            _previewBox.Layer.BackgroundColor = UIColors.LECBackground.CGColor;

            // Fonts
            _headerLabel.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine);
            // Every caption label gets the Body style; the header gets HeadLine.
            _copiesLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Body);
            _mirrorLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Body);
            _qualityLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Body);
            _rangeLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Body);
            _collateLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Body);

            // Print is the primary button and Cancel the secondary one.
            _printButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Primary;
            _cancelButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Secondary;

            // Both error texts use the error style on a transparent background, so they sit over
            // the panel color.
            _errorString.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError, UIColors.Transparent);
            _printRangeHasErrors.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError, UIColors.Transparent);

            // Copies stepper
            _copiesStepper.MinValue = 1;
            // The stepper allows whole copy counts from 1 to 99.
            _copiesStepper.MaxValue = 99;

            // The preview size limit comes from the main window's frame, not from this dialog.
            NSWindow mainWindow = MainWindowController.SharedInstance().Window;

            // Scale-to-fit is turned off, so the label is sized within the limit set below.
            _labelViewer.ScaleToFit = false;
            // Caps the preview at 40% of the main window's width and 70% of its height; a 1000×800
            // window gives a maximum of 400×560.
            _labelViewer.MaxContentSize = new CGSize(mainWindow.Frame.Width * 0.4, mainWindow.Frame.Height * 0.7);

            _closeButton.Activated += (o, a) =>
            {
                // Closing with the title-bar button runs the same CloseCommand as Cancel.
                ViewModel.CloseCommand.Execute(null);
            };

            _cancelButton.Activated += (o, a) =>
            {
                // Cancel closes the dialog without running PrintCommand.
                ViewModel.CloseCommand.Execute(null);
            };

            // Local aliases used only for the chained assignment below.
            var allRadio = _allRangeRadio;
            var currentRadio = _currentRangeRadio;

            // All/Custom Range
            allRadio.Enabled = currentRadio.Enabled = _customRangeRadio.Enabled = _customRangeTextField.Enabled = !ViewModel.IsSingleLabel;

            // Sets the same starting state that IntOneToBoolConverter would give, using the rule
            // NumCopies > 1.
            _collateToggle.Enabled = ViewModel.NumCopies > 1;

            // EventHandlers
            _allRangeRadio.Activated    += RangeRadio_Activated;    
            _currentRangeRadio.Activated  += RangeRadio_Activated;
            _customRangeRadio.Activated += RangeRadio_Activated;

            // Forces the light Aqua appearance on the radios, whatever appearance the window uses.
            _allRangeRadio.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
            _currentRangeRadio.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
            _customRangeRadio.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
        }


        /// <summary>
        /// Sets the captions from PrintSettingsLoc. The custom-range radio's title is not set here.
        /// </summary>
        void InitializeStrings()
        {
            _headerLabel.StringValue = PrintSettingsLoc.PrintSettings;
            _printButton.Text = PrintSettingsLoc.Print;
            _cancelButton.Text = PrintSettingsLoc.Cancel;
            _copiesLabel.StringValue = PrintSettingsLoc.Copies;
            _mirrorLabel.StringValue = PrintSettingsLoc.Mirror;
            _qualityLabel.StringValue = PrintSettingsLoc.PrintQuality;
            _rangeLabel.StringValue = PrintSettingsLoc.Range;
            _collateLabel.StringValue = PrintSettingsLoc.Collate;
            _allRangeRadio.Title = PrintSettingsLoc.All;
            _currentRangeRadio.Title = PrintSettingsLoc.Current;
            _printRangeHasErrors.StringValue = PrintSettingsLoc.InvalidRange;
        }

        /// <summary>
        /// If All or Current is on, the custom field is disabled, cleared and loses focus, and the
        /// view model's range flag and error flag are cleared. If Custom is on, the view model is
        /// told first, and only then are the field and the print button refreshed.
        /// </summary>
        void RangeRadio_Activated(object sender, EventArgs e)
        {
            // The All and Current radios are handled the same way here.
            if(_allRangeRadio.State == NSCellStateValue.On || _currentRangeRadio.State == NSCellStateValue.On) {
                _customRangeTextField.Enabled = false;
                _customRangeTextField.StringValue = string.Empty;
                // Gives up keyboard focus, so the user is not left typing in a disabled field.
                _customRangeTextField.ResignFirstResponder();

                ViewModel.PrintRange = false;
                // Clears the error flag so that the message and icon bound to it are hidden.
                ViewModel.PrintRangeHasErrors = false;
            } 
            else if(_customRangeRadio.State == NSCellStateValue.On) {
                // Runs before the field is filled, so the text copied in below reflects the
                // view-model state the command leaves behind.
                ViewModel.PrintRangeSelectedCommand.Execute(null);

                _customRangeTextField.Enabled = true;
                _customRangeTextField.StringValue = ViewModel.PrintRangeText;
                // Takes keyboard focus so the user can type a range straight away.
                _customRangeTextField.BecomeFirstResponder();

                // The print button's enabled state is updated from PrintCommand.CanExecute right
                // after the range mode changes.
                _printButton.Enabled = ViewModel.PrintCommand.CanExecute(null);
            }
        }



        #endregion
        /// <summary>
        /// Calls the base first, then MakeTransparent on the hosting window; View.Window must
        /// already be set when this runs.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            View.Window.MakeTransparent();
        }

        /// <summary>
        /// Disposes each outlet and sets it to null. The null checks make a second call skip every
        /// field.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_printRangeErrorImage != null) {
                _printRangeErrorImage.Dispose();
                _printRangeErrorImage = null;
            }

            if (_allRangeRadio != null) {
                _allRangeRadio.Dispose();
                _allRangeRadio = null;
            }

            if (_bottomBox != null) {
                _bottomBox.Dispose();
                _bottomBox = null;
            }

            if (_cancelButton != null) {
                _cancelButton.Dispose();
                _cancelButton = null;
            }

            if (_closeButton != null) {
                _closeButton.Dispose();
                _closeButton = null;
            }

            if (_collateBox != null) {
                _collateBox.Dispose();
                _collateBox = null;
            }

            if (_collateLabel != null) {
                _collateLabel.Dispose();
                _collateLabel = null;
            }

            if (_collateToggle != null) {
                _collateToggle.Dispose();
                _collateToggle = null;
            }

            if (_copiesLabel != null) {
                _copiesLabel.Dispose();
                _copiesLabel = null;
            }

            if (_copiesStepper != null) {
                _copiesStepper.Dispose();
                _copiesStepper = null;
            }

            if (_currentRangeRadio != null) {
                _currentRangeRadio.Dispose();
                _currentRangeRadio = null;
            }

            if (_customRangeRadio != null) {
                _customRangeRadio.Dispose();
                _customRangeRadio = null;
            }

            if (_customRangeTextField != null) {
                _customRangeTextField.Dispose();
                _customRangeTextField = null;
            }

            if (_errorImage != null) {
                _errorImage.Dispose();
                _errorImage = null;
            }

            if (_errorString != null) {
                _errorString.Dispose();
                _errorString = null;
            }

            if (_headerLabel != null) {
                _headerLabel.Dispose();
                _headerLabel = null;
            }

            if (_labelViewer != null) {
                _labelViewer.Dispose();
                _labelViewer = null;
            }

            if (_leftBox != null) {
                _leftBox.Dispose();
                _leftBox = null;
            }

            if (_mirrorLabel != null) {
                _mirrorLabel.Dispose();
                _mirrorLabel = null;
            }

            if (_mirrorToggle != null) {
                _mirrorToggle.Dispose();
                _mirrorToggle = null;
            }

            if (_previewBox != null) {
                _previewBox.Dispose();
                _previewBox = null;
            }

            if (_printButton != null) {
                _printButton.Dispose();
                _printButton = null;
            }

            if (_printRangeHasErrors != null) {
                _printRangeHasErrors.Dispose();
                _printRangeHasErrors = null;
            }

            if (_qualityCombo != null) {
                _qualityCombo.Dispose();
                _qualityCombo = null;
            }

            if (_qualityLabel != null) {
                _qualityLabel.Dispose();
                _qualityLabel = null;
            }

            if (_rangeBox != null) {
                _rangeBox.Dispose();
                _rangeBox = null;
            }

            if (_rangeLabel != null) {
                _rangeLabel.Dispose();
                _rangeLabel = null;
            }

            if (_topBox != null) {
                _topBox.Dispose();
                _topBox = null;
            }
        }
    }

    #endregion

    /// <summary>
    /// Turns a boxed int copy count into a flag that is true only above 1: 1 gives false and 3
    /// gives true. Unboxing with (int) throws InvalidCastException if the value is not a boxed int.
    /// </summary>
    internal class IntOneToBoolConverter : IValueConverter<bool>
    {
        public Func<object, bool> PropertyGetConverter => ((obj) => ((int)obj) > 1);

        /// <summary>
        /// Returns the flag boxed as it is; it does not turn it back into a copy count.
        /// </summary>
        public Func<bool, object> PropertySetConverter => b => b;
    }
}
