/*
 * Drives a macOS dialog for editing a printer's IPv4 LAN settings against a
 * LANConfigurationViewModel. SetControlProperties styles and localizes the outlets, and
 * InitializeBindings connects the view model's DHCP flag, address strings, commands and
 * IsSettingConfiguration flag to them. The DHCP flag feeds both the combo box selection and
 * IsDHCP, whose setter collapses or expands the static-address panel through a height constraint.
 * While IsSettingConfiguration is true the form controls are hidden and the connecting stack view
 * with its spinner is shown instead. ReleaseDesignerOutlets disposes the outlets and clears their
 * references.
 */
using System;
using System.Collections.Generic;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs.PrinterStatus {
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name so a nib or storyboard can
    /// instantiate it.
    /// </summary>
    [Register ("LANConfigurationController")]
    public class LANConfigurationController : BaseVMNoNewViewController<LANConfigurationViewModel>
    {
        /// <summary>
        /// Backing field for IsDHCP; it only records the last value set and is not read elsewhere
        /// in this class.
        /// </summary>
        private bool _isDHCP;
        /// <summary>
        /// Target of the one-way binding from IPv4DHCPEnabled. The setter dereferences
        /// _staticViewHeightConstraint, so it must only be assigned while that outlet is connected.
        /// </summary>
        public bool IsDHCP
        {
            get => _isDHCP;
            set
            {
                _isDHCP = value;
                // Collapses or expands the static-address panel, for example true gives height 0
                // (hidden space) and false gives 215 points so the address, subnet and gateway
                // fields fit.
                _staticViewHeightConstraint.Constant = value ? 0 : 215;
            }
        }

        /// <summary>
        /// Used when the runtime wraps an existing native instance by its handle.
        /// </summary>
        public LANConfigurationController(nint handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Used when the controller is decoded from an archived nib.
        /// </summary>
        [Export("initWithCoder:")]
        public LANConfigurationController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the "LANConfiguration" nib from the main bundle when the controller is created
        /// from code.
        /// </summary>
        public LANConfigurationController() : base("LANConfiguration", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// Shared by all three constructors; it currently does nothing.
        /// </summary>
        void Initialize ()
        {
        }

        /// <summary>
        /// Sets fixed styling and localized text on the outlets; the view's layer must be enabled
        /// before its background color can be set.
        /// </summary>
        protected override void SetControlProperties ()
        {
            View.WantsLayer = true;
            View.Layer.BackgroundColor = UIColors.UIMain.CGColor;

            _headerTextField.SetLabelStyle (NSTextFieldExtension.EStyles.Title, UIColors.UIMain, UIColors.TextColor);
            _headerTextField.StringValue = PrinterStatusLoc.ConfigureNetwork;

            //_ipTypeComboBox
            _ipTypeTextField.SetLabelStyle (NSTextFieldExtension.EStyles.HeadLine, UIColors.UIMain, UIColors.TextColor);
            _ipTypeTextField.StringValue = PrinterStatusLoc.IPType;
            
            // The combo's items are the two booleans, true first, and generateView turns each into
            // a row view, so Dynamic is listed above Static.
            _ipTypeComboBox.SetDataSource (generateView, new List<bool> { true, false });
            
            //_ipAddressTextField
            _ipAddressTextField.SetStyle (NSTextFieldExtension.EStyles.DYMOTextBox);
            _ipAddressTextField.FocusRingType = NSFocusRingType.None;
            // Enabling a layer makes Layer available so the corner radius on the next line has
            // something to apply to.
            _ipAddressTextField.WantsLayer = true;
            _ipAddressTextField.Layer.CornerRadius = 3;

            //_subnetTextField
            _subnetTextField.SetStyle (NSTextFieldExtension.EStyles.DYMOTextBox);
            _subnetTextField.FocusRingType = NSFocusRingType.None;
            _subnetTextField.WantsLayer = true;
            _subnetTextField.Layer.CornerRadius = 3;

            //_gatewayTextField
            _gatewayTextField.SetStyle (NSTextFieldExtension.EStyles.DYMOTextBox);
            _gatewayTextField.FocusRingType = NSFocusRingType.None;
            _gatewayTextField.WantsLayer = true;
            _gatewayTextField.Layer.CornerRadius = 3;
            
            _saveButton.Text = PrinterStatusLoc.Save;

            _cancelButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Secondary;
            _cancelButton.Text = PrinterStatusLoc.Cancel;

            // Starts with the static panel collapsed until IsDHCP assigns the real height.
            _staticViewHeightConstraint.Constant = 0;

            // The spinner animates from the start; whether it is visible depends only on the
            // binding that hides or shows _connectingStackView.
            _connectingSpinner.StartAnimation (this);
            _connectingTextField.SetStyle (NSTextFieldExtension.EStyles.Title);
            _connectingTextField.StringValue = PrinterStatusLoc.Connecting;
        }

        /// <summary>
        /// Builds the row view for one combo item: true shows the Dynamic text and false shows the
        /// Static text, in a read-only label with no background.
        /// </summary>
        NSView generateView(bool arg)
        {
            var label = new NSTextField ();
            // Swaps in a cell that centers the text vertically within the row.
            label.Cell = new VerticallyCenteredTextFieldCell();
            label.StringValue = arg ? PrinterStatusLoc.Dynamic : PrinterStatusLoc.Static;
            label.Editable = false;
            label.DrawsBackground = false;
            label.Selectable = false;
            // Forces the Aqua (light) appearance on the label regardless of the system appearance.
            label.Appearance = NSAppearance.GetAppearance (NSAppearance.NameAqua);

            return label;
        }

        /// <summary>
        /// Adds each binding to Bindings. Both the combo box and IsDHCP read the same
        /// IPv4DHCPEnabled path, so the selection and the panel height move together.
        /// </summary>
        protected override void InitializeBindings ()
        {
            // Binds the DHCP flag to the combo box's SelectedItem; the direction is left to the
            // builder's default.
            Bindings.Add (
                            Binding<string>.Create()
                                                .FromSource<string> (ViewModel, "LANConfiguration.IPv4DHCPEnabled")
                                                .ToDestination<string> (_ipTypeComboBox, "SelectedItem")
                                                .Bind ()
                        );

            // Sends the same flag one way to IsDHCP so the static-address panel resizes whenever
            // the view model's value changes.
            Bindings.Add (
                            Binding<string>.Create ()
                                                .FromSource<string> (ViewModel, "LANConfiguration.IPv4DHCPEnabled")
                                                .ToDestination<string> (this, nameof(IsDHCP))
                                                .IgnoreComparison ()
                                                .OneWay ()
                                                .Bind ()
                            );

            // The three address fields bind two-way through IPAddressToStringConverter, so
            // whatever the user types (each change of the field) flows back into LANConfiguration
            // through the converter.
            Bindings.Add (
                            Binding<string>.Create()
                                                .FromSource<string> (ViewModel, "LANConfiguration.IPv4Address")
                                                .ToDestination<string> (_ipAddressTextField, "StringValue")
                                                .WithConverter(new IPAddressToStringConverter())
                                                .OnDestinationEvent (_ipAddressTextField, "Changed")
                                                .TwoWay ()
                                                .Bind ()
                        );

            Bindings.Add (
                            Binding<string>.Create ()
                                                .FromSource<string> (ViewModel, "LANConfiguration.IPv4SubnetMask")
                                                .ToDestination<string> (_subnetTextField, "StringValue")
                                                .WithConverter (new IPAddressToStringConverter ())
                                                .OnDestinationEvent (_subnetTextField, "Changed")
                                                .TwoWay ()
                                                .Bind ()
                        );

            Bindings.Add (
                            Binding<string>.Create ()
                                                .FromSource<string> (ViewModel, "LANConfiguration.IPv4DefaultGateway")
                                                .ToDestination<string> (_gatewayTextField, "StringValue")
                                                .WithConverter (new IPAddressToStringConverter ())
                                                .OnDestinationEvent (_gatewayTextField, "Changed")
                                                .TwoWay ()
                                                .Bind ()
                        );

            // Save and Cancel buttons run the view model's commands; closing or applying the
            // settings happens there.
            Bindings.Add (CommandBinding.Create ().WhenButtonPressed (_cancelButton).Execute (ViewModel.CancelCommand).Bind ());
            Bindings.Add (CommandBinding.Create ().WhenButtonPressed (_saveButton).Execute (ViewModel.SaveCommand).Bind ());


            // InverseBoolConverter flips the flag, so IsSettingConfiguration true gives Hidden
            // false and the connecting message becomes visible, while false hides it.
            Bindings.Add (Binding<bool>.Create ()
                                                .FromSource<bool> (ViewModel, nameof(ViewModel.IsSettingConfiguration))
                                                .ToDestination<bool> (_connectingStackView, "Hidden")
                                                .WithConverter(new InverseBoolConverter())
                                                .Bind ());

            // From here each binding uses the flag directly, so every form element is hidden while
            // the configuration is being sent and shown otherwise.
            Bindings.Add (Binding<bool>.Create ()
                                                .FromSource<bool> (ViewModel, nameof(ViewModel.IsSettingConfiguration))
                                                .ToDestination<bool> (_headerTextField, "Hidden")
                                                .Bind ());

            Bindings.Add (Binding<bool>.Create ()
                                                .FromSource<bool> (ViewModel, nameof(ViewModel.IsSettingConfiguration))
                                                .ToDestination<bool> (_ipTypeTextField, "Hidden")
                                                .Bind ());

            Bindings.Add (Binding<bool>.Create ()
                                                .FromSource<bool> (ViewModel, nameof(ViewModel.IsSettingConfiguration))
                                                .ToDestination<bool> (_ipTypeComboBox, "Hidden")
                                                .Bind ());

            Bindings.Add (Binding<bool>.Create ()
                                                .FromSource<bool> (ViewModel, nameof(ViewModel.IsSettingConfiguration))
                                                .ToDestination<bool> (_cancelButton, "Hidden")
                                                .Bind ());

            Bindings.Add (Binding<bool>.Create ()
                                                .FromSource<bool> (ViewModel, nameof(ViewModel.IsSettingConfiguration))
                                                .ToDestination<bool> (_saveButton, "Hidden")
                                                .Bind ());

            Bindings.Add (Binding<bool>.Create ()
                                                .FromSource<bool> (ViewModel, nameof(ViewModel.IsSettingConfiguration))
                                                .ToDestination<bool> (_hLine1, "Hidden")
                                                .Bind ());

            Bindings.Add (Binding<bool>.Create ()
                                                .FromSource<bool> (ViewModel, nameof(ViewModel.IsSettingConfiguration))
                                                .ToDestination<bool> (_hLine2, "Hidden")
                                                .Bind ());

            // Hides the static panel while setting the configuration, independently of the height
            // that IsDHCP gives it.
            Bindings.Add (Binding<bool>.Create ()
                                                .FromSource<bool> (ViewModel, nameof(ViewModel.IsSettingConfiguration))
                                                .ToDestination<bool> (_staticIPView, "Hidden")
                                                .Bind ());

        }

        /// <summary>
        /// Outlets are connected from the nib and stay null until it is loaded.
        /// </summary>
        [Outlet]
        DYMOButton _cancelButton { get; set; }

        [Outlet]
        NSProgressIndicator _connectingSpinner { get; set; }

        [Outlet]
        NSStackView _connectingStackView { get; set; }

        [Outlet]
        NSTextField _connectingTextField { get; set; }

        [Outlet]
        NSTextField _gatewayTextField { get; set; }

        [Outlet]
        NSTextField _headerTextField { get; set; }

        [Outlet]
        NSBox _hLine1 { get; set; }

        [Outlet]
        NSBox _hLine2 { get; set; }

        [Outlet]
        NSTextField _ipAddressTextField { get; set; }

        /// <summary>
        /// Custom combo box whose items come from SetDataSource and generateView.
        /// </summary>
        [Outlet]
        IPAddressingModeComboBox _ipTypeComboBox { get; set; }

        [Outlet]
        NSTextField _ipTypeTextField { get; set; }

        [Outlet]
        DYMOButton _saveButton { get; set; }

        [Outlet]
        NSView _staticIPView { get; set; }

        /// <summary>
        /// Height constraint of the static-address panel, written by SetControlProperties and the
        /// IsDHCP setter.
        /// </summary>
        [Outlet]
        NSLayoutConstraint _staticViewHeightConstraint { get; set; }

        [Outlet]
        NSTextField _subnetTextField { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null; the null checks make a repeated call
        /// harmless.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (_cancelButton != null) {
                _cancelButton.Dispose ();
                _cancelButton = null;
            }
            if (_gatewayTextField != null) {
                _gatewayTextField.Dispose ();
                _gatewayTextField = null;
            }
            if (_headerTextField != null) {
                _headerTextField.Dispose ();
                _headerTextField = null;
            }
            if (_ipAddressTextField != null) {
                _ipAddressTextField.Dispose ();
                _ipAddressTextField = null;
            }
            if (_ipTypeComboBox != null) {
                _ipTypeComboBox.Dispose ();
                _ipTypeComboBox = null;
            }
            if (_ipTypeTextField != null) {
                _ipTypeTextField.Dispose ();
                _ipTypeTextField = null;
            }
            if (_saveButton != null) {
                _saveButton.Dispose ();
                _saveButton = null;
            }
            // Once this is null, assigning IsDHCP throws a NullReferenceException, so no binding
            // may push to it after release.
            if (_staticViewHeightConstraint != null) {
                _staticViewHeightConstraint.Dispose ();
                _staticViewHeightConstraint = null;
            }
            if (_subnetTextField != null) {
                _subnetTextField.Dispose ();
                _subnetTextField = null;
            }
            if (_connectingStackView != null) {
                _connectingStackView.Dispose ();
                _connectingStackView = null;
            }
            if (_connectingSpinner != null) {
                _connectingSpinner.Dispose ();
                _connectingSpinner = null;
            }
            if (_connectingTextField != null) {
                _connectingTextField.Dispose ();
                _connectingTextField = null;
            }
            if (_hLine1 != null) {
                _hLine1.Dispose ();
                _hLine1 = null;
            }
            if (_hLine2 != null) {
                _hLine2.Dispose ();
                _hLine2 = null;
            }
            if (_staticIPView != null) {
                _staticIPView.Dispose ();
                _staticIPView = null;
            }
        }
    }
}
