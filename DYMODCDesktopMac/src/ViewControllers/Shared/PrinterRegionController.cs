/*
 * Hosts the printer selection button and ties it to PrinterRegionViewModel. The printer list flows
 * one way from the view model and is applied on the main thread. The current printer is bound with
 * the button, which hands back a new choice when it raises CurrentPrinterChanged. The button's
 * menu gets its add-network-printer item and an extra item from factories set here, and opening or
 * closing the button runs the view model's ButtonOpenCloseCommand with the new state.
 */
using System;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.ViewControllers.Shared
{
    public partial class PrinterRegionController : BaseVMNoNewViewController<PrinterRegionViewModel>
	{
        public PrinterRegionController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Foundation.Export("initWithCoder:")]
        public PrinterRegionController(Foundation.NSCoder coder) : base(coder)
        {
            Initialize();
        }
        
        public PrinterRegionController() : base("PrinterRegion", Foundation.NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
        
        protected override void InitializeBindings()
        {
            Bindings.Add(Binding<EnumerableCollection<IPrinter>>.Create().FromSource(ViewModel, "Printers")
                                                                         .ToDestination(_printerSelectionButton, "Printers")
                                                                         .OneWay()
                                                                         .OnMainThread()
                                                                         .Bind());

            // Without the destination event the binding would have no signal for when the user
            // picks another printer on the button.
            Bindings.Add(Binding<IPrinter>.Create().FromSource(ViewModel, "CurrentPrinter")
                                                   .ToDestination(_printerSelectionButton, "CurrentPrinter")
                                                   .OnDestinationEvent(_printerSelectionButton, "CurrentPrinterChanged")
                                                   .Bind());

            // The factory builds a new menu item on each call and reads AddNetworkPrinterCommand
            // from ViewModel at that moment.
            _printerSelectionButton.AddNetworkPrinterMenuItem = () => new CustomControls.MenuItems.AddNetworkPrinterMenuItem { AddNetworkPrinterCommand = ViewModel.AddNetworkPrinterCommand };
            _printerSelectionButton.ExtraMenuItem = new Func<AppKit.NSMenuItem>(() => new Views.CantFindPrinterMenuItem());

        }

        protected override void SetControlProperties()
        {
            // Forwards the button's open and close events to the view model through the handler
            // below.
            _printerSelectionButton.IsOpenChanged += _printerSelectionButton_IsOpenChanged;
            _printerSelectionButton.DisableLabelsDetectedview = true;
        }

        void _printerSelectionButton_IsOpenChanged(object sender, bool isOpen)
        {
            // Passes the open state as the command parameter, true when opened and false when
            // closed.
            ViewModel.ButtonOpenCloseCommand.Execute(isOpen);
        }
    }
}
