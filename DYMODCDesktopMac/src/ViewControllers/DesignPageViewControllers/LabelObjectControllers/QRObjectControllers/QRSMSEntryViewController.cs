/*
 * Drives the macOS editor for an SMS QR code, which takes a phone number and a message and is
 * backed by a QRSMSEntryViewModel. SetControlProperties sets up the outlets loaded from the nib:
 * their titles, text styles, editing flags, error text and input length limits. InitializeBindings
 * connects the view model's DataHolder properties to the two text fields, their character counters
 * and their error boxes. The limits of 30 and 160 characters appear both in the formatters and in
 * the counter converters, so any change must update both places. ReleaseDesignerOutlets disposes
 * each of the ten outlets and sets it to null.
 */
using AppKit;
using Foundation;
using DYMO.DCDesktop.Mac.CustomControls;
using System;
using System.Linq;
using DYMO.Application.Mac.ViewControllers;
using CoreGraphics;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Formatters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewModels;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers.QRObjectControllers
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so a nib can create it by
    /// that name.
    /// </summary>
    [Register("QRSMSEntryViewController")]
    public class QRSMSEntryViewController : BaseVMNoNewViewController<QRSMSEntryViewModel>
    {
        #region Constructors

		// Called when created from unmanaged code
        public QRSMSEntryViewController(IntPtr handle) : base(handle)
		{
			// Each of the three constructors calls Initialize, so setup placed there runs however
			// the controller is created.
			Initialize();
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public QRSMSEntryViewController (NSCoder coder) : base(coder)
		{
			Initialize();
		}
		// Call to load from the XIB/NIB file
        public QRSMSEntryViewController() : base("QRSMSEntryViewControllerView", Foundation.NSBundle.MainBundle)
		{
			// Loads the view from the nib named QRSMSEntryViewControllerView in the main bundle.
			Initialize();
		}

        /// <summary>
        /// Has an empty body, so none of the constructors does anything beyond its base
        /// constructor.
        /// </summary>
        private void Initialize()
        {
        }
        #endregion
        
        #region Methods

        protected override void SetControlProperties()
        {
            // The titles come from the localized EditPropertiesLoc resources.
            _phoneNumberTitleLabel.StringValue = EditPropertiesLoc.Phonenumber;
            _messageTitleLabel.StringValue = EditPropertiesLoc.Message;

            _phoneNumberTitleLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _messageTitleLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            // Error labels get the error style, and counters get the disabled style so they look
            // secondary to the inputs.
            _phoneNumberErrorLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);
            _messageErrorLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);
            _phoneNumberCharCountString.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyDisable);
            _messageCharCountString.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyDisable);

            _phoneNumberTextField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            // Turning off the focus ring leaves the DYMOTextBox style as the field's only visual
            // frame.
            _phoneNumberTextField.FocusRingType = NSFocusRingType.None;
            _phoneNumberTextField.Editable = true;
            _messageTextField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _messageTextField.FocusRingType = NSFocusRingType.None;
            _messageTextField.Editable = true;

            // The error text is a fixed literal, unlike the titles, which are localized.
            _phoneNumberErrorLabel.StringValue = "Invalid data";
            _messageErrorLabel.StringValue = "Invalid data";
            // The formatter stops typing past 30 characters, which matches the limit of 30 passed
            // to the phone-number counter converter.
            _phoneNumberTextField.Formatter = new MaxLengthFormatter(30);
            // The 160 limit must match the message counter converter below.
            _messageTextField.Formatter = new MaxLengthFormatter(160);
        }

        protected override void InitializeBindings()
        {
            // These bindings connect the view model's PhoneNumber and Message properties to the
            // fields' StringValue.
            Bindings.Add(Binding<string>.Create().FromSource(ViewModel, "DataHolder.PhoneNumber").ToDestination(_phoneNumberTextField, "StringValue").Quiet().Bind());
            Bindings.Add(Binding<string>.Create().FromSource(ViewModel, "DataHolder.Message").ToDestination(_messageTextField, "StringValue").Quiet().Bind());
            // These are one-way bindings: the converter, given the same limits as the formatters,
            // turns the current string into the text of its counter label.
            Bindings.Add(Binding<string>.Create().FromSource(ViewModel, "DataHolder.PhoneNumber").ToDestination(_phoneNumberCharCountString, "StringValue").WithConverter(new StringToCharCountStringConverter(30)).OneWay().Bind());
            Bindings.Add(Binding<string>.Create().FromSource(ViewModel, "DataHolder.Message").ToDestination(_messageCharCountString, "StringValue").WithConverter(new StringToCharCountStringConverter(160)).OneWay().Bind());
            // Bound straight to Hidden, so the error box is hidden when IsPhoneNumberValid is true
            // and shown when it is false.
            Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, "DataHolder.IsPhoneNumberValid").ToDestination(_phoneNumberErrorBox, "Hidden").Bind());
            Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, "DataHolder.IsMessageValid").ToDestination(_messageErrorBox, "Hidden").Bind());
        }

        #region Designer outlets

        /// <summary>
        /// The nib connects these outlets; they stay null until the view is loaded.
        /// </summary>
        [Outlet]
        private NSTextField _messageCharCountString { get; set; }

        [Outlet]
        private NSView _messageErrorBox { get; set; }

        [Outlet]
        private NSTextField _messageErrorLabel { get; set; }

        [Outlet]
        private DYMOTextField _messageTextField { get; set; }

        [Outlet]
        private NSTextField _messageTitleLabel { get; set; }

        [Outlet]
        private NSTextField _phoneNumberCharCountString { get; set; }

        [Outlet]
        private NSView _phoneNumberErrorBox { get; set; }

        [Outlet]
        private NSTextField _phoneNumberErrorLabel { get; set; }

        [Outlet]
        private DYMOTextField _phoneNumberTextField { get; set; }

        [Outlet]
        private NSTextField _phoneNumberTitleLabel { get; set; }

        #endregion

        /// <summary>
        /// Disposes each native wrapper and clears its reference. The null checks skip outlets that
        /// were never connected or have already been released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (_phoneNumberTitleLabel != null)
            {
                _phoneNumberTitleLabel.Dispose();
                _phoneNumberTitleLabel = null;
            }

            if (_phoneNumberTextField != null)
            {
                _phoneNumberTextField.Dispose();
                _phoneNumberTextField = null;
            }

            if (_phoneNumberCharCountString != null)
            {
                _phoneNumberCharCountString.Dispose();
                _phoneNumberCharCountString = null;
            }

            if (_phoneNumberErrorBox != null)
            {
                _phoneNumberErrorBox.Dispose();
                _phoneNumberErrorBox = null;
            }

            if (_phoneNumberErrorLabel != null)
            {
                _phoneNumberErrorLabel.Dispose();
                _phoneNumberErrorLabel = null;
            }

            if (_messageTitleLabel != null)
            {
                _messageTitleLabel.Dispose();
                _messageTitleLabel = null;
            }

            if (_messageTextField != null)
            {
                _messageTextField.Dispose();
                _messageTextField = null;
            }

            if (_messageCharCountString != null)
            {
                _messageCharCountString.Dispose();
                _messageCharCountString = null;
            }

            if (_messageErrorBox != null)
            {
                _messageErrorBox.Dispose();
                _messageErrorBox = null;
            }

            if (_messageErrorLabel != null)
            {
                _messageErrorLabel.Dispose();
                _messageErrorLabel = null;
            }
        }
        #endregion
    }
   
}
