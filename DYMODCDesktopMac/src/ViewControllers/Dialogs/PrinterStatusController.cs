/*
 * Runs a printer status dialog that styles its header and labels from the view model, binds the
 * printer's image, status, battery, roll and error data to views, and wires its buttons to view
 * model commands. Battery, roll and error bindings are added only when the printer's communication
 * object implements the matching interface. Child swap controllers titled "settings" and
 * "secondary" are captured as they are added, and attaching the "settings" one loads the
 * printer-specific status pane and sizes its height constraint. A printer connection event,
 * subscribed to in every constructor, refreshes the status image, status text and info visibility
 * on the main thread.
 */
using System;
using AppKit;
using Foundation;

using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.ViewModels;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.CrossPlatform.Services.Events;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.Helpers;
using DYMO.Application.Mac.Helpers;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs.PrinterStatus;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
	public partial class PrinterStatusController : BaseVMNoNewViewController<PrinterStatusViewModel>
	{
        /// <summary>
        /// Pane holding the printer-specific status view; it is assigned through StatusViewSwap,
        /// whose setter also fills the pane.
        /// </summary>
        private ViewSwapController _statusViewSwap;
        private ViewSwapController _secondaryViewSwap;
        /// <summary>
        /// Last value pushed from ViewModel.SecondaryContent by the binding in InitializeBindings.
        /// </summary>
        private object _secondaryContent;


        #region Properties
        /// <summary>
        /// The setter calls InitializeViewSwapBindings, so the status pane is filled as soon as
        /// AddChildViewController hands over the "settings" child. That call reads
        /// ViewModel.PrinterVM, so the view model must already be assigned by then.
        /// </summary>
        protected ViewSwapController StatusViewSwap
        {
            set
            {
                _statusViewSwap = value;
                InitializeViewSwapBindings();
            }

            get
            {
                return _statusViewSwap;
            }
        }

        protected ViewSwapController SecondaryViewSwap
        {
            set
            {
                _secondaryViewSwap = value;
            }

            get
            {
                return _secondaryViewSwap;
            }
        }

        /// <summary>
        /// Destination of the one-way binding from ViewModel.SecondaryContent. A non-null value is
        /// turned into a controller with GetViewController and shown in the secondary pane, while
        /// null empties it. The setter dereferences SecondaryViewSwap, so the "secondary" child
        /// must be attached before the binding first pushes a value.
        /// </summary>
        public Object SecondaryContent
        {
            set
            {
                _secondaryContent = value;

                if (value != null)
                {
                    var vc = value.GetViewController();
                    SecondaryViewSwap.CurrentViewController = vc;
                }
                else
                {
                    SecondaryViewSwap.CurrentViewController = null;
                }
            }

            get
            {
                return _secondaryContent;
            }
        }
        #endregion

        #region Constructors
        // Called when created from unmanaged code
        public PrinterStatusController(nint handle) : base(handle)
		{
            // Every constructor calls Initialize, so the connection-change subscription exists
            // however the controller is created.
            Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public PrinterStatusController(NSCoder coder) : base(coder)
		{
            Initialize();
		}

        // Called when created by code at app menu
        public PrinterStatusController() : base("PrinterStatus", NSBundle.MainBundle)
        {
            Initialize();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Styles the views and fills in texts that are set once rather than bound. It sets the
        /// status height here and also when the status pane loads, so the constraint matches the
        /// PrinterVM type whichever runs first. ShowPrinterInfo then sets the initial visibility of
        /// the battery and roll info.
        /// </summary>
        protected override void SetControlProperties ()
        {
            _headerLabel.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.UIMain);
            _headerLabel.StringValue = Resources.Localization.PrinterStatusLoc.PrinterStatus;

            _printerNameTextField.SetLabelStyle(NSTextFieldExtension.EStyles.Title, UIColors.UIMain);
            _printerNameTextField.StringValue = ViewModel.Printer.Name;

            // Only the initial status text; OnPrinterConnectionChanged rewrites it when the
            // connection changes.
            _statusTextField.StringValue = PrinterImageHelper.ConnectionStatusString(ViewModel.Printer);

            _headerLine.FillColor = UIColors.BorderBrush;
            _footerLine.FillColor = UIColors.BorderBrush;

            _userGuideButton.Title = string.Format(Resources.Localization.PrinterStatusLoc.UserGuide, this.ViewModel.UserGuideWrapper.Title);

            _configureNetworkBtn.Title = string.Format("  {0}", Resources.Localization.PrinterStatusLoc.ConfigureNetwork);
            _configureNetworkBtn.Font = NSFont.SystemFontOfSize(12f, NSFontWeight.Medium);

            _errorLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyError);

            SetStatusVCHeight ();

            ShowPrinterInfo();
        }

        /// <summary>
        /// Every binding is kept in Bindings. Several of them take the whole Printer as their
        /// source and let a converter pick the value out, so they update whenever Printer changes.
        /// </summary>
        protected override void InitializeBindings()
        {
            Bindings.Add(
                Binding<NSImage>.Create()
                .FromSource(this.ViewModel, nameof(ViewModel.Printer))
                .ToDestination(_printerImage, nameof(NSImageView.Image))
                .WithConverter(new PrinterToNSImageConverter())
                .OneWay()
                .Bind()
            );

            Bindings.Add(
                CommandBinding.Create()
                .WhenButtonPressed(_userGuideButton)
                .Execute(ViewModel.OpenUserGuideCommand)
                .Bind()
            );
            Bindings.Add(
                CommandBinding.Create()
                .WhenButtonPressed(_xButton)
                .Execute(ViewModel.CloseCommand)
                .Bind()
            );

            Bindings.Add(
                Binding<NSImage>.Create()
                .FromSource(this.ViewModel, nameof(ViewModel.Printer))
                .ToDestination(_statusImageView, nameof(NSImageView.Image))
                .WithConverter(new PrinterStatusToNSImageConverter())
                .Bind()
            );

            // Hidden comes from IsNotLanConfigConverter. The button shows only when the printer's
            // communication object is both ILANConfiguration and IMacPrinter and its connection
            // type is USB. In every other case it is hidden.
            Bindings.Add(
                Binding<bool>.Create()
                .FromSource(this.ViewModel, nameof(ViewModel.Printer))
                .ToDestination(_configureNetworkBtn, nameof(NSView.Hidden))
                .WithConverter(new IsNotLanConfigConverter())
                .Bind()
            );

            Bindings.Add(
                CommandBinding.Create()
                .WhenButtonPressed(_configureNetworkBtn)
                .Execute(ViewModel.ConfigureNetworkCommand)
                .Bind()
            );

            // Feeds the view model's secondary content into this controller's SecondaryContent
            // property, whose setter swaps the secondary pane.
            Bindings.Add(
                Binding<object>.Create()
                .FromSource(this.ViewModel, nameof(ViewModel.SecondaryContent))
                .ToDestination(this, nameof(this.SecondaryContent))
                .OneWay()
                .Bind()
            );
            #region Printer Battery
            // The source path is a string rather than nameof, so renaming BatteryLevel or
            // PrinterCommunication needs this string changed as well.
            if (this.ViewModel.Printer.PrinterCommunication is IBattery)
            {
                Bindings.Add(
                    Binding<string>.Create()
                    .FromSource(this.ViewModel, "Printer.PrinterCommunication.BatteryLevel")
                    .ToDestination(_batteryLevelLabel, nameof(NSTextField.StringValue))
                    .WithConverter(new IntToStringConverter(PrinterSelectionLoc.BatteryPercentage))
                    .OneWay()
                    .Quiet()
                    .Bind()
                );

                Bindings.Add(
                    Binding<NSImage>.Create()
                    .FromSource(this.ViewModel, nameof(this.ViewModel.Printer))
                    .ToDestination(_batteryImageView, nameof(NSImageView.Image))
                    .WithConverter(new PrinterBatteryStatusToNSImageConverter())
                    .OneWay()
                    .Quiet()
                    .Bind()
                );
            }
            #endregion

            #region Roll Information
            // Roll validity is turned into display text by RollValidityToStringConverter and
            // written on the main thread. The string path needs the same care as the battery path.
            if (this.ViewModel.Printer.PrinterCommunication is IRollStatus)
            {
                Bindings.Add(
                    Binding<string>.Create()
                    .FromSource(this.ViewModel, "Printer.PrinterCommunication.RollValidity")
                    .ToDestination(_extraInfoTextField, nameof(NSTextField.StringValue))
                    .WithConverter(new RollValidityToStringConverter())
                    .OneWay()
                    .Quiet().OnMainThread()
                    .Bind()
                );
            }
            #endregion
            #region Printer errors

            // The error label and error view are bound only for IPrinterError printers whose
            // status pane is not the MLStatusViewModel one. A null PrinterError gives an empty
            // label through NullToEmptyStringConverter and drives the error view's Hidden flag
            // through NullToBoolConverter.
            if (this.ViewModel.Printer.PrinterCommunication is IPrinterError && !(ViewModel.PrinterVM is MLStatusViewModel))
            {
                //show native sdk error
                Bindings.Add(
                    Binding<string>.Create()
                    .FromSource(this.ViewModel, nameof(this.ViewModel.PrinterError))
                    .ToDestination(_errorLabel, nameof(NSTextField.StringValue))
                    .WithConverter(new NullToEmptyStringConverter())
                    .OnMainThread()
                    .OneWay()
                    .Quiet()
                    .Bind()
                );

                Bindings.Add(
                   Binding<bool>.Create()
                   .FromSource(this.ViewModel, nameof(this.ViewModel.PrinterError))
                   .ToDestination(_generalErrorView, nameof(NSView.Hidden))
                   .WithConverter(new NullToBoolConverter())
                   .OnMainThread()
                   .OneWay()
                   .Quiet()
                   .Bind()
               );
            }
            #endregion
        }

        /// <summary>
        /// Routes ViewSwapController children by Title, so "settings" becomes StatusViewSwap and
        /// "secondary" becomes SecondaryViewSwap. Other children are only added to the base. The
        /// titles must match exactly, or the panes never get filled.
        /// </summary>
        public override void AddChildViewController (NSViewController childViewController)
        {
            base.AddChildViewController (childViewController);

            if (childViewController is ViewSwapController) 
            {
                if (childViewController.Title == "settings") 
                {
                    StatusViewSwap = (ViewSwapController)childViewController;
                }
                else if (childViewController.Title == "secondary") 
                {
                    SecondaryViewSwap = (ViewSwapController)childViewController;
                }
            }
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear ();

            // View.Window is dereferenced here, so the view must already be in a window when it is
            // about to appear.
            this.View.Window.RemoveTitlebar ();
        }

        /// <summary>
        /// A delegate is created only when none is set, so an existing one is kept. If PrinterVM is
        /// null the status pane stays empty, although its height is still set later by
        /// SetControlProperties.
        /// </summary>
        private void InitializeViewSwapBindings()
        {
            if (StatusViewSwap != null) 
            {
                if (StatusViewSwap.ViewSwapDelegate == null) {
                    var viewsSwapDelegate = new ViewSwapDelegate ();
                    StatusViewSwap.ViewSwapDelegate = viewsSwapDelegate;
                }

                if (this.ViewModel.PrinterVM != null) 
                {
                    var vc = this.ViewModel.PrinterVM.GetViewController();

                    // The height is set before the constraint is handed to MLStatusController, so
                    // Originalsize records the ML value of 300 rather than a stale constant.
                    SetStatusVCHeight ();

                    var statusvc = vc as MLStatusController;
                    if (statusvc != null) 
                    {
                        statusvc.HeightContainerConstraint = _statusVCHeightConstraint;
                        statusvc.Originalsize = (float)_statusVCHeightConstraint.Constant;
                    }
                    // Showing the pane loads its view, and MLStatusController sizes itself with
                    // the constraint given above as it loads.
                    StatusViewSwap.CurrentViewController = vc;
                }
            }
        }

        /// <summary>
        /// Maps the status view model type to a pane height: LWW gives 55, TwinTurbo 100,
        /// RollDetection 70 and ML 300. Any other type, or a null PrinterVM, gives 0, which
        /// collapses the pane.
        /// </summary>
        private void SetStatusVCHeight()
        {
            if (this.ViewModel.PrinterVM is LWWStatusViewModel) 
            {
                _statusVCHeightConstraint.Constant = 55;
            } 
            else if (this.ViewModel.PrinterVM is TwinTurboStatusViewModel) 
            {
                _statusVCHeightConstraint.Constant = 100;
            }
            else if (this.ViewModel.PrinterVM is RollDetectionStatusViewModel)
            {
                _statusVCHeightConstraint.Constant = 70;
            }
            else if (this.ViewModel.PrinterVM is MLStatusViewModel)
            {
                _statusVCHeightConstraint.Constant = 300;
            } 
            else 
            {
                _statusVCHeightConstraint.Constant = 0;
            }
        }

        /// <summary>
        /// The event arrives for any printer, and the reference comparison drops events for
        /// printers other than this dialog's own. The views are touched inside InvokeOnMainThread
        /// because AppKit views must be changed on the main thread.
        /// </summary>
        private void OnPrinterConnectionChanged(IPrinterCommunication printerCommunication)
        {
            if (ViewModel.Printer.PrinterCommunication != printerCommunication)
            {
                return;
            }

            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                _statusImageView.Image = NSImage.ImageNamed(PrinterImageHelper.ConnectionImageName(ViewModel.Printer));
                _statusTextField.StringValue = PrinterImageHelper.ConnectionStatusString(ViewModel.Printer);

                ShowPrinterInfo();
            });
        }

        /// <summary>
        /// The event service is resolved from the service locator, and the handler is registered
        /// once per controller instance.
        /// </summary>
        private void Initialize()
        {
            var eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
            eventService
				.GetEvent<PrinterConnectionChangedEvent>()
				.Subscribe(OnPrinterConnectionChanged);
        }
        #endregion

        /// <summary>
        /// A communication object that does not implement IPrinterConnected counts as disconnected,
        /// which hides both info groups. For example, a connected IBattery printer that is not
        /// IRollStatus shows the battery, hides the roll info and keeps the separator visible. The
        /// separator hides only when both groups are hidden.
        /// </summary>
        private void ShowPrinterInfo()
        {
            bool connected = false;

            var communicationConnected = ViewModel.Printer.PrinterCommunication as IPrinterConnected;
            if (communicationConnected != null)
            {
                connected = communicationConnected.Connected;
            }

            bool isBatteryHidden = !(ViewModel.Printer.PrinterCommunication is IBattery && connected);
            _batteryImageView.Hidden = _batteryLevelLabel.Hidden = isBatteryHidden;

            bool isInfoHidden = !(ViewModel.Printer.PrinterCommunication is IRollStatus && connected);
            _extraInfoTextField.Hidden = isInfoHidden;

            _verticalLineview.Hidden = isBatteryHidden && isInfoHidden;
        }

        /// <summary>
        /// Forwards the key-resign notice only when the status pane shows an MLStatusController.
        /// StatusViewSwap must already be attached, or this throws.
        /// </summary>
        public void ModalWindowResignedKey()
        {
            var printerStatusVC = StatusViewSwap.CurrentViewController as MLStatusController;
            if(printerStatusVC != null)
            {
                printerStatusVC.UpdateControlsAfterWindowResignsKey();
            }
        }

        /// <summary>
        /// Produces the configure button's Hidden value from the whole printer. For example, a
        /// USB-connected Mac LAN printer gives false, so the button shows. A network connection
        /// gives true, and a printer without ILANConfiguration or IMacPrinter also gives true.
        /// </summary>
        private class IsNotLanConfigConverter : IValueConverter<bool>
        {
            public Func<object, bool> PropertyGetConverter
            {
                get
                {
                    return p =>
                    {
                        var printer = p as IPrinter;
                        if (printer != null && printer.PrinterCommunication is ILANConfiguration)
                        {
                            var macPrinter = printer.PrinterCommunication as IMacPrinter;
                            if (macPrinter != null)
                            {
                                return macPrinter.Printer.connectionType != PrinterConnectionType.PCT_USB;
                            }
                        }

                        return true;
                    };
                }
            }

            /// <summary>
            /// Only the forward conversion exists; reading this property throws.
            /// </summary>
            public Func<bool, object> PropertySetConverter
            {
                get
                {
                    throw new NotSupportedException();
                }
            }
        }
    }
}
