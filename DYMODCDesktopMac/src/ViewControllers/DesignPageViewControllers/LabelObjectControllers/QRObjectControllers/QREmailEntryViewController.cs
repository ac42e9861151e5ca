/*
 * Edits the three parts of an email QR code (recipient, subject and message), each with a title,
 * an entry field, a character count and an error box. Each entry field is bound to its DataHolder
 * property on the view model, and each count is computed by a converter from that same property.
 * Each error box's Hidden flag follows a matching validity flag. The limits 78, 78 and 1000 are
 * applied twice per field, once in the field's formatter and once in its count converter.
 * SetControlProperties styles and limits the controls, and InitializeBindings wires them to the
 * view model.
 */
using System;
using Foundation;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewModels;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.Formatters;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers.QRObjectControllers
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name, which the nib uses to
    /// create it.
    /// </summary>
    [Register("QREmailEntryViewController")]
    public class QREmailEntryViewController : BaseVMNoNewViewController<QREmailEntryViewModel>
    {
        #region Constructors

        /// <summary>
        /// Used when the runtime wraps an existing native instance; like the other two
        /// constructors, it only calls the empty Initialize.
        /// </summary>
        public QREmailEntryViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Export maps this constructor to the initWithCoder: selector, which runs when the
        /// controller is decoded from a storyboard or nib.
        /// </summary>
        [Export("initWithCoder:")]
        public QREmailEntryViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the view from the nib named "QREmailEntryViewControllerView" in the main bundle.
        /// </summary>
        public QREmailEntryViewController() : base("QREmailEntryViewControllerView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        #endregion

        /// <summary>
        /// Outlets are connected by the nib by member name, so renaming one here without changing
        /// the nib breaks that link. Email, subject and message each have their own title, entry
        /// field, count, error box and error label.
        /// </summary>
        [Outlet]
        NSTextField _emailCharCountString { get; set; }

        [Outlet]
        NSView _emailErrorBox { get; set; }

        [Outlet]
        NSTextField _emailErrorLabel { get; set; }

        [Outlet]
        DYMOTextField _emailTextEntryField { get; set; }

        [Outlet]
        NSTextField _emailTitleLabel { get; set; }

        [Outlet]
        NSTextField _messageCharCountString { get; set; }

        [Outlet]
        NSView _messageErrorBox { get; set; }

        [Outlet]
        NSTextField _messageErrorLabel { get; set; }

        [Outlet]
        DYMOTextField _messageTextEntryField { get; set; }

        [Outlet]
        NSTextField _messageTitleLabel { get; set; }

        [Outlet]
        NSTextField _subjectCharCountString { get; set; }

        [Outlet]
        NSView _subjectErrorBox { get; set; }

        [Outlet]
        NSTextField _subjectErrorLabel { get; set; }

        [Outlet]
        DYMOTextField _subjectTextEntryField { get; set; }

        [Outlet]
        NSTextField _subjectTitleLabel { get; set; }

        /// <summary>
        /// Titles come from localized strings, while each error label gets a fixed string; the
        /// error-box bindings decide whether that text is visible.
        /// </summary>
        protected override void SetControlProperties()
        {
            _emailTitleLabel.StringValue = EditPropertiesLoc.Email;
            _subjectTitleLabel.StringValue = EditPropertiesLoc.Subject;
            _messageTitleLabel.StringValue = EditPropertiesLoc.Message;
            
            _emailTitleLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _subjectTitleLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _messageTitleLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _emailErrorLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);
            _subjectErrorLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);
            _messageErrorLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);
            _emailCharCountString.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyDisable);
            _subjectCharCountString.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyDisable);
            _messageCharCountString.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyDisable);
            // Each entry field gets the DYMOTextBox style, loses its focus ring and is made
            // editable; the same three steps repeat for subject and message.
            _emailTextEntryField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _emailTextEntryField.FocusRingType = NSFocusRingType.None;
            _emailTextEntryField.Editable = true;
            _subjectTextEntryField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _subjectTextEntryField.FocusRingType = NSFocusRingType.None;
            _subjectTextEntryField.Editable = true;
            _messageTextEntryField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _messageTextEntryField.FocusRingType = NSFocusRingType.None;
            _messageTextEntryField.Editable = true;
            _emailErrorLabel.StringValue = "Invalid data";
            _subjectErrorLabel.StringValue = "Invalid data";
            _messageErrorLabel.StringValue = "Invalid data";
            // The numbers 78, 78 and 1000 must match those given to
            // StringToCharCountStringConverter in InitializeBindings. Otherwise the formatter and
            // the shown count use different limits: for example, raising the subject limit to 100
            // only here would leave the count still measured against 78.
            _emailTextEntryField.Formatter = new MaxLengthFormatter(78);
            _subjectTextEntryField.Formatter = new MaxLengthFormatter(78);
            _messageTextEntryField.Formatter = new MaxLengthFormatter(1000);
        }

        protected override void InitializeBindings()
        {
            // Each entry field shows its DataHolder property. Quiet is set on these three value
            // bindings only, not on the count or validity bindings.
            Bindings.Add(
                Binding<string>.Create().FromSource(ViewModel, "DataHolder.To")
                                        .ToDestination(_emailTextEntryField, "StringValue")
                    .Quiet()
                    .Bind());

            Bindings.Add(
                Binding<string>.Create().FromSource(ViewModel, "DataHolder.Subject")
                                        .ToDestination(_subjectTextEntryField, "StringValue")
                    .Quiet()
                    .Bind());

            Bindings.Add(
                Binding<string>.Create().FromSource(ViewModel, "DataHolder.Message")
                                        .ToDestination(_messageTextEntryField, "StringValue")
                    .Quiet()
                    .Bind());

            // Counts are computed from the view model's DataHolder properties, not from the field
            // text, so each count reflects the value the view model holds.
            Bindings.Add(
                Binding<string>.Create().FromSource(ViewModel, "DataHolder.To")
                                    .ToDestination(_emailCharCountString, "StringValue")
                    .WithConverter(new StringToCharCountStringConverter(78))
                    .OneWay()
                    .Bind());

            Bindings.Add(
                Binding<string>.Create().FromSource(ViewModel, "DataHolder.Subject")
                                    .ToDestination(_subjectCharCountString, "StringValue")
                    .WithConverter(new StringToCharCountStringConverter(78))
                    .OneWay()
                    .Bind());

            Bindings.Add(
                Binding<string>.Create().FromSource(ViewModel, "DataHolder.Message")
                                    .ToDestination(_messageCharCountString, "StringValue")
                    .WithConverter(new StringToCharCountStringConverter(1000))
                    .OneWay()
                    .Bind());

            // The validity flag goes to Hidden with no converter: true hides the error box, and
            // false shows it with its "Invalid data" text.
            Bindings.Add(
                Binding<bool>.Create().FromSource(ViewModel, "DataHolder.IsToValid")
                                        .ToDestination(_emailErrorBox, "Hidden")
                .Bind());

            Bindings.Add(
                Binding<bool>.Create().FromSource(ViewModel, "DataHolder.IsSubjectValid")
                                        .ToDestination(_subjectErrorBox, "Hidden")
                .Bind());

            Bindings.Add(
                Binding<bool>.Create().FromSource(ViewModel, "DataHolder.IsMessageValid")
                                        .ToDestination(_messageErrorBox, "Hidden")
                .Bind());
        }

        /// <summary>
        /// Disposes each outlet and sets it to null, in the order email, subject, message; the null
        /// checks make a second call skip outlets already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_emailTitleLabel != null)
            {
                _emailTitleLabel.Dispose();
                _emailTitleLabel = null;
            }

            if (_emailTextEntryField != null)
            {
                _emailTextEntryField.Dispose();
                _emailTextEntryField = null;
            }

            if (_emailCharCountString != null)
            {
                _emailCharCountString.Dispose();
                _emailCharCountString = null;
            }

            if (_emailErrorBox != null)
            {
                _emailErrorBox.Dispose();
                _emailErrorBox = null;
            }

            if (_emailErrorLabel != null)
            {
                _emailErrorLabel.Dispose();
                _emailErrorLabel = null;
            }

            if (_subjectTitleLabel != null)
            {
                _subjectTitleLabel.Dispose();
                _subjectTitleLabel = null;
            }

            if (_subjectTextEntryField != null)
            {
                _subjectTextEntryField.Dispose();
                _subjectTextEntryField = null;
            }

            if (_subjectCharCountString != null)
            {
                _subjectCharCountString.Dispose();
                _subjectCharCountString = null;
            }

            if (_subjectErrorBox != null)
            {
                _subjectErrorBox.Dispose();
                _subjectErrorBox = null;
            }

            if (_subjectErrorLabel != null)
            {
                _subjectErrorLabel.Dispose();
                _subjectErrorLabel = null;
            }

            if (_messageTitleLabel != null)
            {
                _messageTitleLabel.Dispose();
                _messageTitleLabel = null;
            }

            if (_messageTextEntryField != null)
            {
                _messageTextEntryField.Dispose();
                _messageTextEntryField = null;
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
    }
}
