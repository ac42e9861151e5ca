/*
 * Edits the free text of a text QR code using one entry field bound to DataHolder.Value, a
 * character count and an error box. Both the field's formatter and the count converter are given
 * 1000, and the count is computed from the field's own StringValue. The error box's Hidden flag
 * follows DataHolder.IsValid, so the box is visible only while the value is flagged invalid.
 * SetControlProperties sets the title, styles and limit, and InitializeBindings connects the
 * controls to the view model.
 */
using System;
using Foundation;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewModels;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Formatters;
using DYMO.DCDesktop.Mac.Localization;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers.QRObjectControllers
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name for use from the nib.
    /// </summary>
    [Register("QRTextEntryViewController")]
    public class QRTextEntryViewController : BaseVMNoNewViewController<QRTextEntryViewModel>
    {
        #region Constructors

        public QRTextEntryViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public QRTextEntryViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the view from the nib "QRTextEntryViewControllerView" in the main bundle; the
        /// other two constructors are for runtime wrapping and decoding.
        /// </summary>
        public QRTextEntryViewController() : base("QRTextEntryViewControllerView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        #endregion

        /// <summary>
        /// Outlets are connected from the nib by member name.
        /// </summary>
        [Outlet]
        NSTextField _charCountLabel { get; set; }

        [Outlet]
        NSView _errorBox { get; set; }

        [Outlet]
        NSTextField _errorTextLabel { get; set; }

        [Outlet]
        DYMOTextField _textEntryField { get; set; }

        [Outlet]
        NSTextField _textTitleLabel { get; set; }

        protected override void SetControlProperties()
        {
            _textTitleLabel.StringValue = EditPropertiesLoc.Text;
            _textTitleLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _errorTextLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);
            _charCountLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyDisable);
            // The entry field gets the DYMOTextBox style, loses its focus ring and is made
            // editable.
            _textEntryField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _textEntryField.FocusRingType = NSFocusRingType.None;
            _textEntryField.Editable = true;
            // The error text is a fixed string, while the title is localized; the IsValid binding
            // decides whether the error text shows.
            _errorTextLabel.StringValue = "Invalid data";
            // This 1000 must match the converter's 1000 below, or the count and the field's limit
            // drift apart.
            _textEntryField.Formatter = new MaxLengthFormatter(1000);
        }
        protected override void InitializeBindings()
        {
            // The field shows DataHolder.Value; Quiet is set only on this value binding.
            Bindings.Add(
                Binding<string>.Create().FromSource(ViewModel, "DataHolder.Value")
                                        .ToDestination(_textEntryField, "StringValue")
                    .Quiet()
                    .Bind());

            // The count comes from the field's text rather than from the view model, so it follows
            // what the field currently holds.
            Bindings.Add(
                Binding<string>.Create().FromSource(_textEntryField, "StringValue")
                                    .ToDestination(_charCountLabel, "StringValue")
                    .WithConverter(new StringToCharCountStringConverter(1000))
                    .OneWay()
                    .Bind());

            // With no converter, IsValid true hides the error box and false shows it.
            Bindings.Add(
                Binding<bool>.Create().FromSource(ViewModel, "DataHolder.IsValid")
                                        .ToDestination(_errorBox, "Hidden")
                .Bind());
        }

        /// <summary>
        /// Disposes each outlet and sets it to null; the null checks make a second call skip
        /// outlets already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_charCountLabel != null)
            {
                _charCountLabel.Dispose();
                _charCountLabel = null;
            }

            if (_errorBox != null)
            {
                _errorBox.Dispose();
                _errorBox = null;
            }

            if (_errorTextLabel != null)
            {
                _errorTextLabel.Dispose();
                _errorTextLabel = null;
            }

            if (_textEntryField != null)
            {
                _textEntryField.Dispose();
                _textEntryField = null;
            }

            if (_textTitleLabel != null)
            {
                _textTitleLabel.Dispose();
                _textTitleLabel = null;
            }
        }
    }
}
