/*
 * Hosts three embedded contact-list controllers and lets a segmented control switch which one is
 * visible. Each child controller is captured when its storyboard segue fires and is handed the
 * matching child view model of the parent ManageContactViewModel. One-way bindings then keep those
 * view models, and the control's enabled state, in step with the parent. Picking a segment shows
 * exactly one container view and records the choice in the view model's Mode. The view model's
 * CloseCommand runs whenever the view is about to disappear.
 */
using System;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.ViewControllers.AdressBookViewControllers
{
    [Register("ManageContactsViewController")]
	public partial class ManageContactsViewController : BaseVMNoNewViewController<ManageContactViewModel>
	{
        /// <summary>
        /// Each field stays null until PrepareForSegue runs for its segue identifier.
        /// </summary>
        DYMOContactsViewController _dymoContactsVC;
        GoogleContactsViewController _googleContactsVC;
        OutlookContactsViewController _outlookContactsVC;

        #region Constructors

        public ManageContactsViewController(nint handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ManageContactsViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the "ManageContactsView" interface from the main bundle, while the other two
        /// constructors come from native instantiation; all three end in the empty Initialize.
        /// </summary>
        public ManageContactsViewController() : base("ManageContactsView", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// The child controller fields are read when this runs, so PrepareForSegue must already
        /// have captured them. Each binding copies the parent's child view model onto the
        /// controller that PrepareForSegue first assigned it to.
        /// </summary>
        protected override void InitializeBindings()
        {
            Bindings.Add(Binding.Create<DymoContactViewModel>()
                     .FromSource(ViewModel, m => m.DymoVM)
                     .ToDestination(_dymoContactsVC, m => m.ViewModel)
                    .OneWay()
                    .Bind());

            Bindings.Add(Binding.Create<CloudContactsViewModel>()
             .FromSource(ViewModel, m => m.GoogleVM)
             .ToDestination(_googleContactsVC, m => m.ViewModel)
            .OneWay()
            .Bind());

            Bindings.Add(Binding.Create<CloudContactsViewModel>()
             .FromSource(ViewModel, m => m.OutlookVM)
             .ToDestination(_outlookContactsVC, m => m.ViewModel)
            .OneWay()
            .Bind());

            // IsFixing feeds the segmented control's DisableItems flag, one-way, so the control's
            // items follow the view model's state.
            Bindings.Add(Binding.Create<bool>()
            .FromSource(ViewModel, m => m.IsFixing)
            .ToDestination(_optionsSegmentedControl, m => m.DisableItems)
            .OneWay()
            .Bind());
        }

        /// <summary>
        /// The close command runs with a null parameter on every disappearance, not only when the
        /// window's close button is used.
        /// </summary>
        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            ViewModel.CloseCommand.Execute(null);
        }

        protected override void SetControlProperties()
        {
            // WantsLayer must be set first so that View.Layer exists for the background colour on
            // the next line.
            View.WantsLayer = true;
            View.Layer.BackgroundColor = UIColors.UIMain.CGColor;         
            // View.Window is used here, so this must run once the view is in a window.
            View.Window.Title = ManageContactsLoc.ManageContacts;
            View.Window.TitleVisibility = NSWindowTitleVisibility.Visible;

            // The OR adds the Closable flag and keeps whatever style flags the window already has.
            View.Window.StyleMask |= NSWindowStyle.Closable;
            _optionsSegmentedControl.OnValueChanged += OptionChanged;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Captures the embedded child controllers by segue identifier and gives each its view model before its view
        /// loads; unknown segues are ignored.
        /// </summary>
        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            switch(segue.Identifier)
            {
                case "DYMOContactsSegue":
                    _dymoContactsVC = segue.DestinationController as DYMOContactsViewController;
                    _dymoContactsVC.ViewModel = ViewModel.DymoVM;
                    break;
                case "GoogleContactsSegue":
                    _googleContactsVC = segue.DestinationController as GoogleContactsViewController;
                    _googleContactsVC.ViewModel = ViewModel.GoogleVM;
                    break;
                case "OutlookContactsSegue":
                    _outlookContactsVC = segue.DestinationController as OutlookContactsViewController;
                    _outlookContactsVC.ViewModel = ViewModel.OutlookVM;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The three Mode cases each show one container and hide the other two, then copy the
        /// selected mode into the view model. For example, choosing Google hides the Dymo and
        /// Outlook containers and sets Mode to Google. A selected value outside these three leaves
        /// both the views and Mode unchanged.
        /// </summary>
        void OptionChanged(object sender, EventArgs e)
        {
            switch(_optionsSegmentedControl.SelectedValueItem)
            {
                case LabelAPI.EContactMode.Dymo:
                    _dymoContactsContainerView.Hidden = false;
                    _googleContactsContainerView.Hidden = true;
                    _outlookContactsContainerView.Hidden = true;
                    ViewModel.Mode = LabelAPI.EContactMode.Dymo;
                    break;
                case LabelAPI.EContactMode.Google:
                    _dymoContactsContainerView.Hidden = true;
                    _googleContactsContainerView.Hidden = false;
                    _outlookContactsContainerView.Hidden = true;
                    ViewModel.Mode = LabelAPI.EContactMode.Google;
                    break;
                case LabelAPI.EContactMode.Outlook:
                    _dymoContactsContainerView.Hidden = true;
                    _googleContactsContainerView.Hidden = true;
                    _outlookContactsContainerView.Hidden = false;
                    ViewModel.Mode = LabelAPI.EContactMode.Outlook;
                    break;
            }
        }

        #endregion
    }
}
