/*
 * Drives the workspace bar where the user picks a printer and paper. A printer pop-up button is
 * bound to the printer list one way and to the current printer both ways, while a paper region
 * child controller, captured in PrepareForSegue, receives the paper view model. The segue must run
 * before SetControlProperties and InitializeBindings, which both use the child. Replacing the view
 * model rebinds everything once the view has loaded, and opening or closing the pop-up is reported
 * to the printer view model as a command.
 */
using System;
using AppKit;
using DYMO.Application.Mac.Helpers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.ViewControllers.NewLabelViewControllers;
using DYMO.DCDesktop.ViewModels;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers
{
    [Register("WorkspaceConfigurationController")]
    public class WorkspaceConfigurationController : DYMO.Application.Mac.ViewControllers.BaseVMNoNewViewController<DYMO.DCDesktop.ViewModels.WorkspaceConfigurationViewModel>
    {
        #region computed properties

        #region Outlets

        [Outlet]
        Views.PrinterSelectionButton _printerSelectionButton { get; set; }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Paper region child controller, set by the paper region segue and configured in
        /// SetControlProperties.
        /// </summary>
        private PaperRegionViewController _paperVC;

        public WorkspaceConfigurationController (IntPtr handle) : base (handle)
		{
            Initialize();
		}

		[Export("initWithCoder:")]
		public WorkspaceConfigurationController (NSCoder coder) : base (coder)
		{
            Initialize();
		}

        public WorkspaceConfigurationController() : base("WorkspaceConfiguration", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }
        #endregion

        protected override void OnViewModelSet()
        {
            // Before the view loads, the outlets are not connected, so bindings are only rebuilt
            // here once the view exists.
            if (ViewLoaded)
            {
                InitializeBindings();
            }
        }
        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            if(segue.Identifier == "paperRegionSegue" )
            {
                _paperVC = segue.DestinationController as PaperRegionViewController;
                // Handed the paper view model immediately so the child has one before its own view
                // loads; the binding in InitializeBindings keeps it updated afterwards.
                _paperVC.ViewModel = ViewModel.PaperRegionVM;
            }
        }

        #region Construction

        protected override void SetControlProperties()
        {
            // Both this pop-up and the paper pop-up open upward, as set here and below.
            _printerSelectionButton.PopUpLocation = CustomControls.BasePopUpButton.EPopUpLocation.Top;
            // Set to false, so the labels-detected view of the printer button stays enabled.
            _printerSelectionButton.DisableLabelsDetectedview = false;
            _printerSelectionButton.IsOpenChanged += _printerSelectionButton_IsOpenChanged;
            // The paper child is shown without a label preview and in details-only selection mode.
            _paperVC.SetLabelPreviewVisibility(false);
            _paperVC.SetMode(Views.LabelSelectionMenuItem.ELabelSelectionMode.DetailsOnly);
            _paperVC.SetPopupLocation(CustomControls.BasePopUpButton.EPopUpLocation.Top);
        }

        protected override void InitializeBindings()
        {
            ClearBindings();

            // One-way and delivered on the main thread, so printer list changes from background
            // work update the button on the UI thread.
            Bindings.Add(Binding<DYMO.CrossPlatform.Common.EnumerableCollection<LabelAPI.Interfaces.IPrinter>>.Create()
                               .FromSource(ViewModel).Member(m => m.PrinterRegionVM.Printers)
                               .ToDestination().Member(_printerSelectionButton, m => m.Printers)
                               .OneWay().OnMainThread().Bind());

            // Two-way: the button's CurrentPrinterChanged event writes the user's choice back into
            // PrinterRegionVM.CurrentPrinter.
            Bindings.Add(Binding<LabelAPI.Interfaces.IPrinter>.Create()
                               .FromSource(ViewModel).Member(m => m.PrinterRegionVM.CurrentPrinter)
                               .ToDestination().Member(_printerSelectionButton, m => m.CurrentPrinter)
                               .OnDestinationEvent(_printerSelectionButton, "CurrentPrinterChanged").Bind());

            // Factories rather than single items, so each call builds a fresh menu item and reads
            // the command from the current ViewModel at that moment.
            _printerSelectionButton.AddNetworkPrinterMenuItem = () => new CustomControls.MenuItems.AddNetworkPrinterMenuItem { AddNetworkPrinterCommand = ViewModel.PrinterRegionVM.AddNetworkPrinterCommand };
            _printerSelectionButton.ExtraMenuItem = () => new CustomControls.MenuItems.PrinterStatusMenuItem
                                                                  {
                                                                      PrinterStatusCommand = ViewModel.PrinterRegionVM.PrinterStatusCommand
                                                                  };

            // Keeps the paper child's view model in step whenever PaperRegionVM is replaced.
            Bindings.Add(Binding<PaperRegionViewModel>.Create()
                               .FromSource(ViewModel).Member(m => m.PaperRegionVM)
                               .ToDestination().Member(_paperVC, m => m.ViewModel).OneWay().Bind());
        }

        #endregion

        private void _printerSelectionButton_IsOpenChanged(object sender, bool isOpen)
        {
            // The open state is passed as the command parameter, true when the pop-up opens and
            // false when it closes.
            ViewModel.PrinterRegionVM.ButtonOpenCloseCommand.Execute(isOpen);
        }

        /// <summary>
        /// Disposes the printer button outlet and sets it to null, so a repeated call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_printerSelectionButton != null)
            {
                _printerSelectionButton.Dispose();
                _printerSelectionButton = null;
            }
        }
    }
}
