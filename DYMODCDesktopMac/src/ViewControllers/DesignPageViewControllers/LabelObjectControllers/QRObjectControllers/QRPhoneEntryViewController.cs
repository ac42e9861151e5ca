/*
 * Edits the phone number of a phone QR code using one entry field, a character count and an error
 * box. The field shows DataHolder.PhoneNumber, and both its formatter and the count converter are
 * given the limit 30. The error box is hidden while DataHolder.IsValid is true. Unlike the email
 * controller, this count is bound to the text field's own StringValue rather than to the view
 * model.
 */
using System;
using Foundation;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewModels;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.Formatters;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers.QRObjectControllers
{
    /// <summary>
    /// Register makes the class known to the Objective-C runtime under this name, which the nib
    /// refers to.
    /// </summary>
    [Register("QRPhoneEntryViewController")]
    public class QRPhoneEntryViewController : BaseVMNoNewViewController<QRPhoneEntryViewModel>
    {
        #region Constructors

        public QRPhoneEntryViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public QRPhoneEntryViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the view from the nib "QRPhoneEntryViewControllerView" in the main bundle; the
        /// other two constructors serve runtime wrapping and nib decoding.
        /// </summary>
        public QRPhoneEntryViewController() : base("QRPhoneEntryViewControllerView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        #endregion

        /// <summary>
        /// Outlets are linked to the nib by member name, so any rename, including
        /// _phoneNumberTitleLable, has to be made in the nib too.
        /// </summary>
        [Outlet]
        NSTextField _charCountString { get; set; }

        [Outlet]
        NSView _errorBox { get; set; }

        [Outlet]
        NSTextField _errorMessageLabel { get; set; }

        [Outlet]
        DYMOTextField _phoneNumberEntryTextField { get; set; }

        [Outlet]
        NSTextField _phoneNumberTitleLable { get; set; }

        protected override void SetControlProperties()
        {
            _phoneNumberTitleLable.StringValue = EditPropertiesLoc.Phonenumber;
            // Title text is localized, and the error label gets a fixed string whose visibility is
            // set by the IsValid binding.
            _errorMessageLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);
            _phoneNumberTitleLable.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _charCountString.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyDisable);
            _phoneNumberEntryTextField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _phoneNumberEntryTextField.FocusRingType = NSFocusRingType.None;
            _phoneNumberEntryTextField.Editable = true;
            _errorMessageLabel.StringValue = "Invalid data";
            // This 30 and the 30 in the count converter below set the same limit; change both
            // together.
            _phoneNumberEntryTextField.Formatter = new MaxLengthFormatter(30);
        }

        protected override void InitializeBindings()
        {
            // The field shows DataHolder.PhoneNumber; Quiet is set only on this value binding.
            Bindings.Add(
                Binding<string>.Create().FromSource(ViewModel, "DataHolder.PhoneNumber")
                                        .ToDestination(_phoneNumberEntryTextField, "StringValue")
                    .Quiet()
                    .Bind());

            // The count reads the field's own text rather than the view model property, so it
            // follows what the field currently holds.
            Bindings.Add(
                Binding<string>.Create().FromSource(_phoneNumberEntryTextField, "StringValue")
                                    .ToDestination(_charCountString, "StringValue")
                    .WithConverter(new StringToCharCountStringConverter(30))
                    .OneWay()
                    .Bind());

            // The bool reaches Hidden unchanged: IsValid true hides the error box, and false shows
            // "Invalid data".
            Bindings.Add(
                Binding<bool>.Create().FromSource(ViewModel, "DataHolder.IsValid")
                                        .ToDestination(_errorBox, "Hidden")
                .Bind());
        }

        /// <summary>
        /// Disposes each outlet and nulls it, so a repeated call skips the outlets already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_phoneNumberTitleLable != null)
            {
                _phoneNumberTitleLable.Dispose();
                _phoneNumberTitleLable = null;
            }

            if (_phoneNumberEntryTextField != null)
            {
                _phoneNumberEntryTextField.Dispose();
                _phoneNumberEntryTextField = null;
            }

            if (_charCountString != null)
            {
                _charCountString.Dispose();
                _charCountString = null;
            }

            if (_errorBox != null)
            {
                _errorBox.Dispose();
                _errorBox = null;
            }

            if (_errorMessageLabel != null)
            {
                _errorMessageLabel.Dispose();
                _errorMessageLabel = null;
            }
        }
    }
}
