/*
 * A menu-item view, built from a nib, that shows one printer's name, image, connection status,
 * loaded label roll and battery level. Assigning the printer subscribes the view to the
 * connection, roll-status and battery events its communication object offers, after unsubscribing
 * from the previous one. The handlers push refresh work through InvokeOnMainThread, where UpdateUI
 * and UpdateBatteryInfo rewrite the outlets and UpdateVisibilities decides which roll and info
 * parts show. Constructors set the printer before the nib loads, so the setter's first
 * UpdateVisibilities finds no outlets and does nothing. Initialize then loads the nib and calls
 * SetStrings to fill everything.
 */
using System;

using AppKit;

using CoreGraphics;

using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common;
using DYMO.DCDesktop.Mac.Helpers;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Implementations;
using DYMO.LabelAPI.Public.Interfaces;

using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls.MenuItems
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so the nib can refer to it
    /// by that name.
    /// </summary>
    [Register("PrinterMenuItemView")]
    public class PrinterMenuItemView : BaseCheckedMenuItemView
    {
        /// <summary>
        /// Change this only through Printer, so event subscriptions move with it.
        /// </summary>
        private IPrinter _printer;

        #region Constructor

        /// <summary>
        /// Uses an empty frame, so the main view starts with zero size.
        /// </summary>
        public PrinterMenuItemView(IPrinter printer, PrinterMenuItem menuItem)
            : base(menuItem)
        {
            Printer = printer;
            Initialize(CGRect.Empty);
        }

        public PrinterMenuItemView(IPrinter printer, PrinterMenuItem menuItem, CGRect frame)
            : base(menuItem, frame)
        {
            Printer = printer;
            Initialize(frame);
        }

        /// <summary>
        /// Loads the nib with this view as owner, which connects the outlets. LayoutControls and
        /// SetStrings must run after it, because before it every outlet is null.
        /// </summary>
        private void Initialize(CGRect frame)
        {
            NSBundle.MainBundle.LoadNibNamed("PrinterMenuItemView", this, out _);
            _mainView.Frame = frame;
            AddSubview(_mainView);
            LayoutControls();
            SetStrings();
        }

        #endregion

        #region Event(s)

        /// <summary>
        /// Raised by rollStatusChanged with the printer as sender, on every roll-status event and
        /// once from SetStrings.
        /// </summary>
        public event EventHandler OnLabelsDetectedChanged;

        #endregion

        #region Public method(s)

        /// <summary>
        /// Refreshes only when the given communication object is this printer's own, compared by
        /// reference. SetStrings then runs on the caller's thread.
        /// </summary>
        public void OnPrinterConnectionChanged(IPrinterCommunication printerCommunication)
        {
            if (Printer.PrinterCommunication == printerCommunication)
                SetStrings();
        }

        #endregion

        #region Propertie(s)

        protected IPrinter Printer
        {
            get { return _printer; }
            // Detaching from the old communication object stops it calling into this view. Each
            // subscription is made only if the communication object implements that interface.
            set
            {
                if (_printer is not null)
                {
                    if (_printer.PrinterCommunication is IPrinterConnected printerConnected)
                        printerConnected.ConnectionChanged -= Pc_ConnectionChanged;

                    if (_printer.PrinterCommunication is IRollStatus rollStatus)
                        rollStatus.RollStatusChanged -= rollStatusChanged;

                    if (_printer.PrinterCommunication is IBattery battery)
                        battery.BatteryLevelChanged -= BatteryInfoChanged;
                }

                _printer = value;
                if (_printer is not null)
                {
                    if (_printer.PrinterCommunication is IPrinterConnected printerConnected)
                        printerConnected.ConnectionChanged += Pc_ConnectionChanged;

                    if (_printer.PrinterCommunication is IRollStatus rollStatus)
                        rollStatus.RollStatusChanged += rollStatusChanged;

                    if (_printer.PrinterCommunication is IBattery battery)
                        battery.BatteryLevelChanged += BatteryInfoChanged;
                }

                UpdateVisibilities();
            }
        }

        #endregion

        #region Private method(s)

        private void SetStrings()
        {
            _printerImageView.Image = NSImage.ImageNamed(PrinterImageHelper.ImageName(Printer, false, true));
            _printerNameTextField.StringValue = Printer.Name;
            _printerNameTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.Transparent, UIColors.TextColor);

            _connectionStringTextField.StringValue = PrinterImageHelper.ConnectionStatusString(Printer);
            _connectionStringTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.TextColor);

            _infoTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.TextColor);
            _connectionStatusImageView.Image = NSImage.ImageNamed(PrinterImageHelper.ConnectionImageName(Printer));
            _labelTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.TextColor);
            _skuTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.TextColor);

            // Runs the roll-status handler by hand with empty arguments, so UpdateUI runs and
            // OnLabelsDetectedChanged is raised just as for a real event.
            rollStatusChanged(null, null);
            // The as-cast gives null when the communication object has no roll status.
            _rollStatusControl.RollStatus = Printer.PrinterCommunication as IRollStatus;

            UpdateVisibilities();
            // The 0 is ignored. UpdateBatteryInfo reads the level from the battery itself. Because
            // this runs after UpdateVisibilities, its hide/show result for the separator and info
            // field is the one that holds.
            BatteryInfoChanged(null, 0);
        }

        /// <summary>
        /// The bool argument is ignored, and the whole UI is rebuilt from the printer's current
        /// state on the main thread.
        /// </summary>
        private void Pc_ConnectionChanged(object sender, bool e)
        {
            NSApplication.SharedApplication.InvokeOnMainThread(() => UpdateUI());
        }

        private void rollStatusChanged(object sender, EventArgs e)
        {
            NSApplication.SharedApplication.InvokeOnMainThread(() => UpdateUI());
            OnLabelsDetectedChanged?.Invoke(Printer, EventArgs.Empty);
        }

        private void BatteryInfoChanged(object sender, int e)
        {
            // Only refreshes the battery parts; the int argument is not used.
            NSApplication.SharedApplication.InvokeOnMainThread(() => UpdateBatteryInfo());
        }

        private void UpdateVisibilities()
        {
            // A null roll view means the nib is not loaded yet, as happens during construction, so
            // nothing is touched.
            if (_rollDetectionView is not null)
            {
                var printerConnected = _printer.PrinterCommunication as IPrinterConnected;
                bool connected = printerConnected is not null && printerConnected.Connected;

                var rollStatus = _printer.PrinterCommunication as IRollStatus;
                // The roll view shows only when all four hold. For example, a connected printer
                // reporting an Invalid roll hides the roll view, but the separator and info field
                // below stay visible.
                if ((connected) && (rollStatus is not null) && (rollStatus.RollValidity == ERollValidity.Valid) && (rollStatus.CurrentConsumable is not null))
                    _rollDetectionView.Hidden = false;
                else
                    _rollDetectionView.Hidden = true;

                // These follow the roll rules and can override what UpdateBatteryInfo set, so
                // whichever of the two runs last decides.
                _separator.Hidden = (!connected) || !(_printer.PrinterCommunication is IRollStatus);
                _infoTextField.Hidden = (!connected) || !(_printer.PrinterCommunication is IRollStatus);
            }
        }

        /// <summary>
        /// Rebuilds every text and image from the printer's current state and ends with
        /// UpdateVisibilities.
        /// </summary>
        private void UpdateUI()
        {
            if (Printer.PrinterCommunication is IRollStatus rollStatus)
            {
                // With no consumable, the label and SKU fields keep their earlier text.
                if (rollStatus.CurrentConsumable is not null)
                {
                    _labelTextField.StringValue = rollStatus.CurrentConsumable.LongName;
                    // Gives text such as the SKU, then " | ", then the display name.
                    _skuTextField.StringValue = System.String.Format("{0} | {1}", rollStatus.CurrentConsumable.SKU, rollStatus.CurrentConsumable.DisplayName);
                }

                // The info field shows the roll-validity name, coloured with the Invalid colour
                // only for an Invalid roll. UpdateBatteryInfo writes battery text into this same
                // field.
                _infoTextField.StringValue = rollStatus.RollValidity.GetDisplayName();
                if (rollStatus.RollValidity == ERollValidity.Invalid)
                    _infoTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.Invalid);
                else
                    _infoTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.TextColor);
            }

            _connectionStringTextField.StringValue = PrinterImageHelper.ConnectionStatusString(Printer);
            _printerImageView.Image = NSImage.ImageNamed(PrinterImageHelper.ImageName(Printer, false, true));
            _printerNameTextField.StringValue = Printer.Name;

            UpdateVisibilities();
        }

        /// <summary>
        /// Shows battery parts only for a connected printer that reports a battery, and hides them
        /// otherwise.
        /// </summary>
        private void UpdateBatteryInfo()
        {

            bool hideBatteryInfo = true;
            if (Printer.PrinterCommunication is IBattery battery && (Printer.PrinterCommunication as IPrinterConnected).Connected)
            {
                // The localized format gets the battery level. At level 80, the info field shows
                // that format filled with 80, and the battery image matches the level.
                _infoTextField.StringValue = String.Format(PrinterSelectionLoc.BatteryPercentage, battery.BatteryLevel);

                _batteryImageView.Image = NSImage.ImageNamed(PrinterImageHelper.BatteryImageName(battery));
                hideBatteryInfo = false;
            }

            // A chained assignment, so all three take the same value.
            _separator.Hidden = _infoTextField.Hidden = _batteryImageView.Hidden = hideBatteryInfo;
        }


        #endregion

        #region Designer related

        /// <summary>
        /// Outlets are set when Initialize loads the nib and are null before that.
        /// </summary>
        [Outlet]
        private NSImageView _batteryImageView { get; set; }

        [Outlet]
        private NSImageView _connectionStatusImageView { get; set; }

        [Outlet]
        private NSTextField _connectionStringTextField { get; set; }

        [Outlet]
        private NSTextField _infoTextField { get; set; }

        [Outlet]
        private NSTextField _labelTextField { get; set; }

        [Outlet]
        private NSView _mainView { get; set; }

        [Outlet]
        private NSImageView _printerImageView { get; set; }

        [Outlet]
        private NSTextField _printerNameTextField { get; set; }

        [Outlet]
        private NSView _rollDetectionView { get; set; }

        [Outlet]
        private RollStatusControl _rollStatusControl { get; set; }

        [Outlet]
        private NSBox _separator { get; set; }

        [Outlet]
        private NSTextField _skuTextField { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and nulls it, so a second call skips the ones
        /// already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (_connectionStatusImageView is not null)
            {
                _connectionStatusImageView.Dispose();
                _connectionStatusImageView = null;
            }

            if (_connectionStringTextField is not null)
            {
                _connectionStringTextField.Dispose();
                _connectionStringTextField = null;
            }

            if (_infoTextField is not null)
            {
                _infoTextField.Dispose();
                _infoTextField = null;
            }

            if (_labelTextField is not null)
            {
                _labelTextField.Dispose();
                _labelTextField = null;
            }

            if (_mainView is not null)
            {
                _mainView.Dispose();
                _mainView = null;
            }

            if (_printerImageView is not null)
            {
                _printerImageView.Dispose();
                _printerImageView = null;
            }

            if (_printerNameTextField is not null)
            {
                _printerNameTextField.Dispose();
                _printerNameTextField = null;
            }

            if (_rollDetectionView is not null)
            {
                _rollDetectionView.Dispose();
                _rollDetectionView = null;
            }

            if (_rollStatusControl is not null)
            {
                _rollStatusControl.Dispose();
                _rollStatusControl = null;
            }

            if (_separator is not null)
            {
                _separator.Dispose();
                _separator = null;
            }

            if (_skuTextField is not null)
            {
                _skuTextField.Dispose();
                _skuTextField = null;
            }

            if (_batteryImageView is not null)
            {
                _batteryImageView.Dispose();
                _batteryImageView = null;
            }
        }

        #endregion
    }
}
