/*
 * Preferences screen with a column of category buttons, each bound to a view model command. A
 * ViewSwapController child shows the controller for the view model's SelectedViewModel. When that
 * child is added, a ViewSwapDelegate is built that pairs each category view model type with its
 * controller and injects the matching instance from SettingsCategories. A converter backed by that
 * delegate turns SelectedViewModel into the controller to display. Dialog requests from the event
 * service hand their completion source to the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers
{
    [Register("SettingsViewController")]
    public partial class SettingsViewController : BaseVMViewController<SettingsWindowViewModel>
    {
        ViewSwapController _mainViewSwap;

        #region Constructors
        public SettingsViewController(nint handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public SettingsViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public SettingsViewController() : base("SettingsView", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
            // The subscription is made at construction, before any view loads, so dialog requests
            // are received from the start.
            EventService.GetEvent<MainWindowDialogRequested>().Subscribe(OnDialogRequested);
        }
        #endregion

        #region View lifecycle

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
        }

        /// <summary>
        /// Capturing the ViewSwapController here triggers the MainViewSwap setter, which sets up
        /// the swap bindings as soon as the child is attached.
        /// </summary>
        public override void AddChildViewController(NSViewController childViewController)
        {
            base.AddChildViewController(childViewController);

            if (childViewController is ViewSwapController)
                MainViewSwap = childViewController as ViewSwapController;
        }

        /// <summary>
        /// Command bindings come first, then the view-swap bindings, then the localized titles.
        /// </summary>
        protected override void InitializeBindings()
        {
            InitializeCommandBindings();
            InitializeViewSwapBindings();

            SetStrings();
        }

        protected ViewSwapController MainViewSwap
        {
            get { return _mainViewSwap; }
            // Assigning the controller immediately runs InitializeViewSwapBindings, so the binding
            // setup happens whether the child arrives before or after InitializeBindings.
            set
            {
                _mainViewSwap = value;
                InitializeViewSwapBindings();
            }
        }

        /// <summary>
        /// Each button runs its own view model command; DoneButton runs CancelCommand.
        /// </summary>
        protected void InitializeCommandBindings()
        {
            Bindings.Add(CommandBinding.Create()
                            .When(PrinterSettingsButton)
                            .Execute(ViewModel.PrinterSettingsCommand).Bind());

            Bindings.Add(CommandBinding.Create()
                            .When(RulersAndGuidesButton)
                            .Execute(ViewModel.RulersAndGuidesCommand).Bind());

            Bindings.Add(CommandBinding.Create()
                            .When(LockLabelButton)
                            .Execute(ViewModel.LockLabelCommand).Bind());

            Bindings.Add(CommandBinding.Create()
                            .When(UnitsOfMeasureButton)
                            .Execute(ViewModel.UnitsOfMeasureCommand).Bind());

            Bindings.Add(CommandBinding.Create()
                            .When(LanguageButton)
                            .Execute(ViewModel.LanguageCommand).Bind());

            Bindings.Add(CommandBinding.Create()
                            .When(DisplayButton)
                            .Execute(ViewModel.DisplayCommand).Bind());

            Bindings.Add(CommandBinding.Create()
                            .When(RestoreFactoryButton)
                            .Execute(ViewModel.RestoreCommand).Bind());

            Bindings.Add(CommandBinding.Create()
                            .When(DataAnalyticsButton)
                            .Execute(ViewModel.DataAnalyticsCommand).Bind());

            Bindings.Add(CommandBinding.Create()
                            .When(DoneButton)
                            .Execute(ViewModel.CancelCommand).Bind());

            Bindings.Add(CommandBinding.Create()
                            .When(SaveButton)
                            .Execute(ViewModel.SaveCommand).Bind());
        }

        /// <summary>
        /// Does nothing until a ViewSwapController child exists.
        /// </summary>
        protected void InitializeViewSwapBindings()
        {
            if(MainViewSwap != null)
            {
                // The delegate is built only when none is set, so a later call reuses the existing
                // pairs and only adds the binding.
                if(MainViewSwap.ViewSwapDelegate == null)
                {
                    ViewSwapDelegate swapDelegate = new ViewSwapDelegate();

                    // The same SettingsCategories list is passed to every pair, and the helper
                    // below also draws the view model to inject from it.
                    IList<BasePropertyNotify> coll = ViewModel.SettingsCategories;

                    InitSwapDelegate<PrinterSettingsViewModel>(coll, swapDelegate, GetVC( "PrinterSettings", "PrinterSettingsRegion"));
                    InitSwapDelegate<RulersAndGuidesViewModel>(coll, swapDelegate, GetVC( "RulersAndGuides", "RulersAndGuidesRegion"));
                    InitSwapDelegate<LockLabelLayoutViewModel>(coll, swapDelegate, GetVC( "LockLabelLayout", "LockLabelLayoutRegion"));
                    InitSwapDelegate<UnitsOfMeasureViewModel>(coll, swapDelegate, GetVC( "UnitsOfMeasure", "UnitsOfMeasureRegion"));
                    InitSwapDelegate<LanguageViewModel>(coll, swapDelegate, GetVC( "Language", "LanguageRegion"));
                    InitSwapDelegate<DisplayViewModel>(coll, swapDelegate, GetVC( "Display", "DisplayRegion"));
                    InitSwapDelegate<RestoreFactorySettingsViewModel>(coll, swapDelegate, GetVC( "RestoreFactorySettings", "RestoreFactorySettingsRegion"));
                    InitSwapDelegate<DataAnalyticsViewModel>(coll, swapDelegate, GetVC( "DataAnalytics", "DataAnalyticsRegion"));

                    // The Printer Settings button is switched on to match the default category.
                    MainViewSwap.ViewSwapDelegate = swapDelegate;

                    //set default category (printer settings)
                    PrinterSettingsButton.State = NSCellStateValue.On;
                }

                // The source property is named by string and the converter looks up the controller
                // through the delegate. For example, when SelectedViewModel becomes the
                // DisplayViewModel instance, the swap shows the controller registered for
                // DisplayViewModel.
                Bindings.Add(Binding.Create<NSViewController>()
                            .FromSource(ViewModel, "SelectedViewModel")
                            .ToDestination(MainViewSwap, m => m.CurrentViewController)
                            .WithConverter(new ViewSwapConverter(MainViewSwap.ViewSwapDelegate))
                                                                .OneWay().Bind());
            }
        }

        /// <summary>
        /// Clearing the delegate makes the next InitializeViewSwapBindings call build a fresh one.
        /// This assumes a ViewSwapController child was added.
        /// </summary>
        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            MainViewSwap.ViewSwapDelegate = null;
        }

        #endregion

        #region Private methods
        //helper method
        void InitSwapDelegate<T>(IList<BasePropertyNotify> coll, ViewSwapDelegate swapDelegate, NSViewController controller) where T : BaseViewModel
        {
            // Registers the type and controller pair first. The view model injection below applies
            // only when the controller is a BaseVMNoNewViewController of that same T.
            swapDelegate.AddPair<T>(coll, controller);

            //workaround to inject the viewModel.
            if (controller as BaseVMNoNewViewController<T> is BaseVMNoNewViewController<T> vc)
            {
                // The match is on exact runtime type, so a subclass of T is not picked. If no
                // category matches, FirstOrDefault yields null and that null is assigned.
                T t = (T)ViewModel.SettingsCategories.Where(m => m.GetType() == typeof(T)).FirstOrDefault();
                vc.ViewModel = t;
            }
        }
        #endregion

        #region dialog request

        protected TaskCompletionSource<bool> TaskCompletionSource { get; set; }

        /// <summary>
        /// Stores the completion source on the view model; this controller does not complete it.
        /// </summary>
        void OnDialogRequested(TaskCompletionSource<bool> obj)
        {
            ViewModel.CompletionSource = obj;
        }
        #endregion

        #region Strings
        void SetStrings()
        {
            PrinterSettingsButton.Title = PreferencesLoc.PrinterSettings;
            LanguageButton.Title = PreferencesLoc.Language;
            UnitsOfMeasureButton.Title = PreferencesLoc.UnitsOfMeasure;
            RestoreFactoryButton.Title = PreferencesLoc.Restore;
            RulersAndGuidesButton.Title = PreferencesLoc.RulersAndGuides;
            LockLabelButton.Title = PreferencesLoc.LockLabelLayout;
            DataAnalyticsButton.Title = PreferencesLoc.ImproveProducts;
            DisplayButton.Title = PreferencesLoc.Display;
            // SaveButton and DoneButton set Text rather than Title. DoneButton is captioned
            // Cancel, matching its binding to CancelCommand, and gets the secondary style.
            SaveButton.Text = PreferencesLoc.Save;
            DoneButton.Text = PreferencesLoc.Cancel;
            DoneButton.Style = DYMOButton.EDYMOButtonStyle.Secondary;
        }
        #endregion
    }
}
