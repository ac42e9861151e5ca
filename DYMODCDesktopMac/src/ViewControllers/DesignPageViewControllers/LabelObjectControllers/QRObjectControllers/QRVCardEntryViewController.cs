/*
 * Drives the vCard entry form of the QR object editor on macOS: eight text fields for a contact's
 * name, company, title, phone, address, email and web page. The SetControlProperties override
 * gives each label its localized text and style and limits the phone and email lengths. The
 * InitializeBindings override links the fields, character counters and error boxes to properties
 * under ViewModel.DataHolder. The Insert Contact button pops up a menu of contact providers, and
 * each menu item runs InsertContactCommand. That command gets an access token, shows a contact
 * picker and writes the chosen contact back into the same DataHolder.
 */
using DYMO.Application.Interfaces;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Formatters;
using DYMO.DCDesktop.Mac.Helpers;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewModels;
using DYMO.DCDesktop.ViewModels;
using CoreGraphics;
using DYMO.LabelAPI;
using Foundation;
using ObjCRuntime;
using AppKit;
using System;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using DYMO.CrossPlatform.Common;
using DYMO.AddressBook;
using DYMO.DCDesktop.Mac.Converters;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers.QRObjectControllers
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so the XIB and native code
    /// can create it by name; renaming it here without changing the XIB breaks loading.
    /// </summary>
    [Foundation.Register("QRVCardEntryViewController")]
    public class QRVCardEntryViewController : BaseVMNoNewViewController<QRVCardEntryViewModel>
    {
        #region Constructors
        // Called when created from unmanaged code
        public QRVCardEntryViewController(nint handle) : base(handle)
        {
            Initialize();
        }
        // Called when created directly from a XIB file
        [Foundation.Export("initWithCoder:")]
        public QRVCardEntryViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        // Call to load from the XIB/NIB file
        public QRVCardEntryViewController() : base("QRVCardEntryViewControllerView", NSBundle.MainBundle)
        {
            // The nib name passed to the base constructor must match a compiled XIB in the main
            // bundle, or the view cannot load.
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }
        #endregion

        /// <summary>
        /// Backing field for InsertContactCommand, created on first use and then reused, so the
        /// Google and Outlook menu bindings both run the same command instance.
        /// </summary>
        private DelegateCommand<EContactProvider> _insertContactCommand;

        public System.Windows.Input.ICommand InsertContactCommand
        {
            get
            {
                // Creates the command on first read and stores it, so later reads return that same
                // object; the parameter is the provider of the menu item that was clicked.
                return _insertContactCommand ?? (_insertContactCommand = new DelegateCommand<EContactProvider>(param => OnInsertContact(param)));
            }
        }

        #region protected overrides

        /// <summary>
        /// Sets localized texts, visual styles, editability and input limits on the outlets; it
        /// reads every outlet, so it needs the view loaded and the outlets connected.
        /// </summary>
        protected override void SetControlProperties()
        {
            _insertContactButton.Text = EditPropertiesLoc.InsertContact;
            _insertContactButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Primary;
            // Subscribes the button handler that pops up the provider menu; the menu items
            // themselves are wired to the command in InitializeBindings, not here.
            _insertContactButton.Activated += _insertButton_Activated;
            // Keeps the pop-up provider menu at least 240 points wide.
            _contactSelectionMenu.MinimumWidth = 240;
            _googleMenuItem.Title = EditPropertiesLoc.Google;
            _outlookMenuItem.Title = EditPropertiesLoc.Outlook;

            _firstNameLabel.StringValue = EditPropertiesLoc.FirstName;
            _lastNameLabel.StringValue = EditPropertiesLoc.LastName;
            _companyLabel.StringValue = EditPropertiesLoc.Company;
            _titleLabel.StringValue = EditPropertiesLoc.Title;
            _phoneNumberLabel.StringValue = EditPropertiesLoc.Phonenumber;
            _addressLabel.StringValue = EditPropertiesLoc.Address;
            _emailLabel.StringValue = EditPropertiesLoc.Email;
            _webPageLabel.StringValue = EditPropertiesLoc.WebPage;

            _firstNameLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _lastNameLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _companyLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _titleLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _phoneNumberLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _addressLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _emailLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            _webPageLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            // Character counters use the disabled style and the four error labels use the error
            // style, which sets them apart from the field captions above.
            _phoneNumberCharacterCount.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyDisable);
            _emailCharCount.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyDisable);
            _emailErrorLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);
            _firstNameErrorLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);
            _lastNameErrorLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);
            _phoneNumberErrorLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);
            
            // Each of the eight input fields gets the same three settings: text box style, an
            // exterior focus ring and editing turned on.
            _firstNameTextField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _firstNameTextField.FocusRingType = NSFocusRingType.Exterior;
            _firstNameTextField.Editable = true;
            _lastNameTextField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _lastNameTextField.FocusRingType = NSFocusRingType.Exterior;
            _lastNameTextField.Editable = true;
            _companyTextField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _companyTextField.FocusRingType = NSFocusRingType.Exterior;
            _companyTextField.Editable = true;
            _titleTextField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _titleTextField.FocusRingType = NSFocusRingType.Exterior;
            _titleTextField.Editable = true;
            _phoneNumberTextField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _phoneNumberTextField.FocusRingType = NSFocusRingType.Exterior;
            _phoneNumberTextField.Editable = true;
            _addressTextField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _addressTextField.FocusRingType = NSFocusRingType.Exterior;
            _addressTextField.Editable = true;
            _emailTextField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _emailTextField.FocusRingType = NSFocusRingType.Exterior;
            _emailTextField.Editable = true;
            _webPageTextField.SetLabelStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _webPageTextField.FocusRingType = NSFocusRingType.Exterior;
            _webPageTextField.Editable = true;


            // Only first name, last name, phone and email have error labels; their visibility
            // comes from the error box bindings, not from this text.
            _emailErrorLabel.StringValue = "Invalid data";
            _firstNameErrorLabel.StringValue = "Invalid data";
            _lastNameErrorLabel.StringValue = "Invalid data";
            _phoneNumberErrorLabel.StringValue = "Invalid data";

            // Caps typed input at 30 characters for the phone and 78 for the email. The same
            // numbers are passed to the counter converters, so change both places together to keep
            // the counter in step with the limit.
            _phoneNumberTextField.Formatter = new MaxLengthFormatter(30);
            _emailTextField.Formatter = new MaxLengthFormatter(78);
        }
        
        /// <summary>
        /// Every binding is added to Bindings, so they are all kept in one collection.
        /// </summary>
        protected override void InitializeBindings()
        {
            // A click on the Google menu item runs InsertContactCommand with
            // EContactProvider.Google; the Outlook binding below does the same with its own
            // provider value.
            Bindings.Add(CommandBinding.Create().WhenMenuItemClicked(_googleMenuItem).
                Execute(InsertContactCommand).WithParameter(EContactProvider.Google).Bind());

            Bindings.Add(CommandBinding.Create().WhenMenuItemClicked(_outlookMenuItem).
                Execute(InsertContactCommand).WithParameter(EContactProvider.Outlook).Bind());

            // The eight text bindings below link a DataHolder property path to a field's
            // StringValue; unlike the counter bindings further down, they are not marked OneWay.
            Bindings.Add(Binding<string>.Create().
                FromSource(ViewModel, "DataHolder.FirstName").
                ToDestination(_firstNameTextField, "StringValue").Quiet().Bind());

            Bindings.Add(Binding<string>.Create().
                FromSource(ViewModel, "DataHolder.LastName").
                ToDestination(_lastNameTextField, "StringValue").Quiet().Bind());

            Bindings.Add(Binding<string>.Create().
                FromSource(ViewModel, "DataHolder.Company").
                ToDestination(_companyTextField, "StringValue").Quiet().Bind());

            Bindings.Add(Binding<string>.Create().
                FromSource(ViewModel, "DataHolder.Title").
                ToDestination(_titleTextField, "StringValue").Quiet().Bind());

            Bindings.Add(Binding<string>.Create().
                FromSource(ViewModel, "DataHolder.PhoneNumber").
                ToDestination(_phoneNumberTextField, "StringValue").Quiet().Bind());

            Bindings.Add(Binding<string>.Create().
                FromSource(ViewModel, "DataHolder.Address").
                ToDestination(_addressTextField, "StringValue").Quiet().Bind());

            Bindings.Add(Binding<string>.Create().
                FromSource(ViewModel, "DataHolder.Email").
                ToDestination(_emailTextField, "StringValue").Quiet().Bind());

            // The source path is spelled "Webpage", while the field outlet uses "WebPage"; the
            // path string must match the DataHolder property exactly.
            Bindings.Add(Binding<string>.Create().
                FromSource(ViewModel, "DataHolder.Webpage").
                ToDestination(_webPageTextField, "StringValue").Quiet().Bind());

            // One-way binding: the phone text passes through a converter built with the limit 30
            // and fills the counter label, so the label follows DataHolder.PhoneNumber as it
            // changes.
            Bindings.Add(Binding<string>.Create().
                FromSource(ViewModel, "DataHolder.PhoneNumber").
                ToDestination(_phoneNumberCharacterCount, "StringValue").WithConverter(new StringToCharCountStringConverter(30)).OneWay().Bind());

            // Same as the phone counter, but for the email text with the limit 78.
            Bindings.Add(Binding<string>.Create().
                FromSource(ViewModel, "DataHolder.Email").
                ToDestination(_emailCharCount, "StringValue").WithConverter(new StringToCharCountStringConverter(78)).OneWay().Bind());

            // The validity flag is written straight into Hidden. A valid first name (true) hides
            // the error box, and an invalid one (false) shows it; the next three bindings work the
            // same way for last name, phone and email.
            Bindings.Add(Binding<bool>.Create().
                FromSource(ViewModel, "DataHolder.IsVCardFirstNameValid").
                ToDestination(_firstNameErrorBox, "Hidden").Bind());

            Bindings.Add(Binding<bool>.Create().
                FromSource(ViewModel, "DataHolder.IsVCardLastNameValid").
                ToDestination(_lastNameErrorBox, "Hidden").Bind());

            Bindings.Add(Binding<bool>.Create().
                FromSource(ViewModel, "DataHolder.IsVCardPhoneNumberValid").
                ToDestination(_phoneNumberErrorBox, "Hidden").Bind());

            Bindings.Add(Binding<bool>.Create().
                FromSource(ViewModel, "DataHolder.IsVCardEmailValid").
                ToDestination(_emailErrorBox, "Hidden").Bind());
        }
        #endregion

        #region button handler



        /// <summary>
        /// Opens the provider menu next to the Insert Contact button; choosing an item then runs
        /// the command through the menu bindings.
        /// </summary>
        private void _insertButton_Activated(object sender, EventArgs e)
        {
            // The point is given in the button's own coordinates: x is the frame's left edge, and
            // y is the button height plus 5. For a 30-point-high button that gives y = 35.
            CGPoint pos = new CGPoint(_insertContactButton.Frame.Left, _insertContactButton.Frame.Height + 5);
            // With a null positioning item, AppKit places the menu's top-left corner at the given
            // point in the given view.
            _contactSelectionMenu.PopUpMenu(null, pos, _insertContactButton);
        }

        /// <summary>
        /// An async void handler, so the command returns as soon as the first await begins and
        /// callers cannot await it or catch its exceptions. Control flows like this: pick the
        /// helper for the provider, get a token, show the picker dialog, then store the selection.
        /// </summary>
        private async void OnInsertContact(EContactProvider provider)
        {
            // Keeps the first registered contacts helper whose ContactProvider equals the
            // requested provider; if none matches, helper is null and the method does nothing.
            IContactsHelper helper = ServiceLocator.Instance.CreateMany<IContactsHelper>().Where(p => p.Value.ContactProvider == provider).Select(p => p.Value).FirstOrDefault();
            IDesktopUserInteractionService userInteractionService = ServiceLocator.Instance.CreateServiceFromInterface<IDesktopUserInteractionService>().Value;
            IUndoService undoSvc = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>().Value;

            if (helper != null)
            {
                string token;
                // A null or empty token ends the method with no message and no change to the data.
                if (!string.IsNullOrEmpty(token = await helper.GetAccessToken()))
                {
                    // Brings this application to the front, ignoring other apps, before the modal
                    // picker opens.
                    NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
                    // The picker view model gets both the token and the helper, so it can query
                    // the same provider that issued the token.
                    ContactSelectionViewModel vm = new ContactSelectionViewModel(token, helper);

                    // Shows the picker in an 800 by 500 window and waits for it to close; only a
                    // true result, meaning the user confirmed, changes any data.
                    bool result = await userInteractionService.ShowDialogWindow(vm, new DYMOSize(800, 500));

                    if (result)
                    {
                        // Casting through object lets the code compile whatever DataHolder's
                        // declared type is. The type is checked only at run time, where anything
                        // other than a VCardDataHolder throws InvalidCastException.
                        VCardDataHolder dataHolder = (VCardDataHolder)(object)this.ViewModel.DataHolder;
                        // Only the first selected contact is used. First() throws
                        // InvalidOperationException on an empty selection, so a confirmed dialog
                        // must return at least one contact.
                        dataHolder.SelectedContact = vm.SelectedContacts.First();
                    }
                }
            }
        }

        #endregion

        #region outlets

        /// <summary>
        /// Outlets are set from the XIB connections by the registered name; each property name must
        /// match its connection in the XIB.
        /// </summary>
        [Outlet]
        private NSTextField _addressLabel { get; set; }

        [Outlet]
        private DYMOTextField _addressTextField { get; set; }

        [Outlet]
        private NSTextField _companyLabel { get; set; }

        [Outlet]
        private DYMOTextField _companyTextField { get; set; }

        /// <summary>
        /// The provider menu, shown by the button handler; its Google and Outlook items are the two
        /// menu item outlets below.
        /// </summary>
        [Outlet]
        private NSMenu _contactSelectionMenu { get; set; }

        [Outlet]
        private NSTextField _emailCharCount { get; set; }

        /// <summary>
        /// The error box is the view whose Hidden property is bound to the email validity flag; the
        /// error label is shown or hidden with it.
        /// </summary>
        [Outlet]
        private NSView _emailErrorBox { get; set; }

        [Outlet]
        private NSTextField _emailErrorLabel { get; set; }

        [Outlet]
        private NSTextField _emailLabel { get; set; }

        [Outlet]
        private DYMOTextField _emailTextField { get; set; }

        [Outlet]
        private NSView _firstNameErrorBox { get; set; }

        [Outlet]
        private NSTextField _firstNameErrorLabel { get; set; }

        [Outlet]
        private NSTextField _firstNameLabel { get; set; }

        [Outlet]
        private DYMOTextField _firstNameTextField { get; set; }

        [Outlet]
        private NSMenuItem _googleMenuItem { get; set; }

        [Outlet]
        private DYMOButton _insertContactButton { get; set; }

        [Outlet]
        private NSView _lastNameErrorBox { get; set; }

        [Outlet]
        private NSTextField _lastNameErrorLabel { get; set; }

        [Outlet]
        private NSTextField _lastNameLabel { get; set; }

        [Outlet]
        private DYMOTextField _lastNameTextField { get; set; }

        [Outlet]
        private NSMenuItem _outlookMenuItem { get; set; }

        /// <summary>
        /// Label that receives the converted phone character count through a one-way binding.
        /// </summary>
        [Outlet]
        private NSTextField _phoneNumberCharacterCount { get; set; }

        [Outlet]
        private NSView _phoneNumberErrorBox { get; set; }

        [Outlet]
        private NSTextField _phoneNumberErrorLabel { get; set; }

        [Outlet]
        private NSTextField _phoneNumberLabel { get; set; }

        [Outlet]
        private DYMOTextField _phoneNumberTextField { get; set; }

        [Outlet]
        private NSTextField _titleLabel { get; set; }

        [Outlet]
        private DYMOTextField _titleTextField { get; set; }

        [Outlet]
        private NSTextField _webPageLabel { get; set; }

        [Outlet]
        private DYMOTextField _webPageTextField { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null. Because of the null checks, a second
        /// call skips outlets that were already released, and any outlet the XIB never connected is
        /// ignored.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (_addressLabel != null)
            {
                _addressLabel.Dispose();
                _addressLabel = null;
            }

            if (_addressTextField != null)
            {
                _addressTextField.Dispose();
                _addressTextField = null;
            }

            if (_companyLabel != null)
            {
                _companyLabel.Dispose();
                _companyLabel = null;
            }

            if (_companyTextField != null)
            {
                _companyTextField.Dispose();
                _companyTextField = null;
            }

            // Releasing the menu also drops the view that the button handler uses to pop up, so
            // the handler cannot run after this point.
            if (_contactSelectionMenu != null)
            {
                _contactSelectionMenu.Dispose();
                _contactSelectionMenu = null;
            }

            if (_emailCharCount != null)
            {
                _emailCharCount.Dispose();
                _emailCharCount = null;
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

            if (_emailLabel != null)
            {
                _emailLabel.Dispose();
                _emailLabel = null;
            }

            if (_emailTextField != null)
            {
                _emailTextField.Dispose();
                _emailTextField = null;
            }

            if (_firstNameErrorBox != null)
            {
                _firstNameErrorBox.Dispose();
                _firstNameErrorBox = null;
            }

            if (_firstNameErrorLabel != null)
            {
                _firstNameErrorLabel.Dispose();
                _firstNameErrorLabel = null;
            }

            if (_firstNameLabel != null)
            {
                _firstNameLabel.Dispose();
                _firstNameLabel = null;
            }

            if (_firstNameTextField != null)
            {
                _firstNameTextField.Dispose();
                _firstNameTextField = null;
            }

            if (_googleMenuItem != null)
            {
                _googleMenuItem.Dispose();
                _googleMenuItem = null;
            }

            // The button's Activated handler is never removed before disposal here; the button is
            // released with the handler still attached.
            if (_insertContactButton != null)
            {
                _insertContactButton.Dispose();
                _insertContactButton = null;
            }

            if (_lastNameErrorBox != null)
            {
                _lastNameErrorBox.Dispose();
                _lastNameErrorBox = null;
            }

            if (_lastNameErrorLabel != null)
            {
                _lastNameErrorLabel.Dispose();
                _lastNameErrorLabel = null;
            }

            if (_lastNameLabel != null)
            {
                _lastNameLabel.Dispose();
                _lastNameLabel = null;
            }

            if (_lastNameTextField != null)
            {
                _lastNameTextField.Dispose();
                _lastNameTextField = null;
            }

            if (_outlookMenuItem != null)
            {
                _outlookMenuItem.Dispose();
                _outlookMenuItem = null;
            }

            if (_phoneNumberCharacterCount != null)
            {
                _phoneNumberCharacterCount.Dispose();
                _phoneNumberCharacterCount = null;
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

            if (_phoneNumberLabel != null)
            {
                _phoneNumberLabel.Dispose();
                _phoneNumberLabel = null;
            }

            if (_phoneNumberTextField != null)
            {
                _phoneNumberTextField.Dispose();
                _phoneNumberTextField = null;
            }

            if (_titleLabel != null)
            {
                _titleLabel.Dispose();
                _titleLabel = null;
            }

            if (_titleTextField != null)
            {
                _titleTextField.Dispose();
                _titleTextField = null;
            }

            if (_webPageLabel != null)
            {
                _webPageLabel.Dispose();
                _webPageLabel = null;
            }

            if (_webPageTextField != null)
            {
                _webPageTextField.Dispose();
                // Setting each property to null after Dispose means later null checks elsewhere
                // see the outlet as gone, not as a disposed object.
                _webPageTextField = null;
            }
        }

        #endregion
    }
}
