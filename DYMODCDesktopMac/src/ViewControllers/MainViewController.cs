/*
 * Builds the main window's content: it styles a toolbar of buttons, binds them to the main window
 * view model, and swaps a central panel to match the view model's ActiveViewModel. Buttons run
 * view model commands, and a view-swap delegate maps each panel view model property to its own
 * view controller. Events from the event service drive two overlays: a single modal dialog shown
 * with a dimming lightbox, and a help bubble framed by four tinted views that cut out the view it
 * describes. The constructors subscribe the help-bubble events, ViewDidLoad adds the dialog and
 * lightbox listeners, and the panel setup runs once when the view-swap child controller is
 * present.
 */
using System;
using CoreGraphics;
using Foundation;

using AppKit;

using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.CrossPlatform.Common;
using System.Collections.Generic;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.ViewControllers.ImportDataViewControllers;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Events;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewModels;
using DYMO.DCDesktop.Commands;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.Helpers;
using DYMO.DCDesktop.Interfaces;
using System.Windows.Input;
using DYMO.CrossPlatform.Services.Events;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.CustomControls;

namespace DYMO.DCDesktop.Mac.ViewControllers
{
	[Register ("MainViewController")]
	public class MainViewController : BaseVMViewController<MacMainWindowViewModel>
	{
		private LabelDesignViewController _labelDesignVC;
        /// <summary>
        /// View-swap bindings made in InitializeViewSwapBindings are kept here in their own
        /// collection rather than in Bindings.
        /// </summary>
        private ICollection<IDisposable> _persistentBindings = new EnumerableCollection<IDisposable>();

        //Interfaces
        private IDesktopUserInteractionService _interactionService;
        /// <summary>
        /// Resolved from the service locator on first read and cached, so later reads reuse the
        /// same instance.
        /// </summary>
        protected IDesktopUserInteractionService InteractionService
        {
            get
            {
                if (_interactionService == null)
                {
                    _interactionService = ServiceLocator.Instance.CreateServiceFromInterface<IDesktopUserInteractionService>().Value;
                }
                return _interactionService;
            }
        }
        private CrossPlatform.Services.Interfaces.IDataService _dataService;
        /// <summary>
        /// Resolved lazily and cached in the same way as InteractionService.
        /// </summary>
        protected CrossPlatform.Services.Interfaces.IDataService DataService
        {
            get
            {
                if (_dataService == null)
                {
                    _dataService = ServiceLocator.Instance.CreateServiceFromInterface<CrossPlatform.Services.Interfaces.IDataService>().Value;
                }
                return _dataService;
            }
        }

        //Temporary UI Controls
        private List<NSView> _helpBackgroundViews = new List<NSView>(); 

		//Constructor
		public MainViewController (IntPtr handle) : base (handle)
		{
            Initialize();
		}

		[Export ("initWithCoder:")]
		public MainViewController (NSCoder coder) : base (coder)
		{
            Initialize();
		}

		public MainViewController () : base ("MainView", NSBundle.MainBundle)
		{
            Initialize();
		}

        /// <summary>
        /// Every constructor calls this, so the help-bubble subscriptions exist whether the
        /// controller comes from a native handle, a coder or the "MainView" nib.
        /// </summary>
        private void Initialize()
        {
            EventService.GetEvent<MacHelpBubbleEvent>().Subscribe(OnMacHelpBubble);
            EventService.GetEvent<MacHelpBubbleClosedEvent>().Subscribe(OnMacHelpBubbleClosed);
        }
        /// <summary>
        /// The label design panel is made active, and the view model and dialog listeners are
        /// attached, before base.ViewDidLoad runs. The invalid-file check and the update check
        /// (given true as its parameter) run after it.
        /// </summary>
        public override void ViewDidLoad ()
		{
			ViewModel.ActiveViewModel = ViewModel.LabelDesignVM;

            ListenForVMEvents();
            ListenForDialogEvents();

		
			base.ViewDidLoad ();
            ViewModel.HandleInvalidFile();
            ViewModel.CheckForUpdatesCommand.Execute(true);
		}

        /// <summary>
        /// Re-publishes each DialogRequested from the view model as a MainWindowDialogRequested
        /// event with the same arguments.
        /// </summary>
        protected void ListenForVMEvents(){
            ViewModel.DialogRequested += (sender, args) => EventService.GetEvent<MainWindowDialogRequested>().Publish(args);
        }

        /// <summary>
        /// When the view-swap child is added, its reference is stored and the panel setup is
        /// attempted. InitializeViewSwapBindings returns early unless MainViewSwap is set and has
        /// no delegate yet.
        /// </summary>
        public override void AddChildViewController(NSViewController childViewController)
        {
            base.AddChildViewController(childViewController);
            if (childViewController is ViewSwapController)
            {
                MainViewSwap = (ViewSwapController)childViewController;
                InitializeViewSwapBindings();
            }
        }

        protected void ListenForDialogEvents()
        {
            EventService.GetEvent<ShowDialogWindowEvent>().Subscribe(ShowDialog);
            EventService.GetEvent<CloseActiveDialogWindow>().Subscribe(CloseDialog);

            EventService.GetEvent<LightboxRequestedEvent>().Subscribe(OnLightboxRequested);
            EventService.GetEvent<LightboxCloseEvent>().Subscribe(OnLightboxClosed);
            EventService.GetEvent<DataTableChangedEvent>().Subscribe(OnDataMappingAddded);
        }

        /// <summary>
        /// Only one modal dialog can be open at a time; a second request is logged and dropped. The
        /// lightbox is shown and the main window is pinned until CloseDialog runs.
        /// </summary>
        private void ShowDialog(ShowDialogWindowPacket packet)
        {
            if (DialogController != null)
            {
                DYMOLog.Info("ShowDialog() was aborted because there is another modal dialog already present");
                return;
            }

            DialogController = new ModalWindowController(packet.ViewModel.GetViewController());

            _lightbox.Hidden = false;
            View.Window.IsMovable = false;

            nfloat width = DialogController.Window.Frame.Width;
            nfloat height = DialogController.Window.Frame.Height;
            // A suggested size replaces the dialog window's own frame size.
            if (packet.SuggestedSize != null)
            {
                width = (nfloat)packet.SuggestedSize.Width;
                height = (nfloat)packet.SuggestedSize.Height;
            }

            nfloat x;
            nfloat y;

            if (packet.StartingLocation != null)
            {
                x = (nfloat)packet.StartingLocation.X;
                y = (nfloat)packet.StartingLocation.Y;
            }
            else
            {
                // Centres the dialog on the main window. Example: main frame at (100,100) of size
                // 1000x700 and a 400x300 dialog give x = 100 + (500 - 200) = 400 and y = 100 +
                // (350 - 150) = 300.
                x = View.Window.Frame.Left + ((View.Window.Frame.Width / 2) - (width / 2));
                y = View.Window.Frame.Top + ((View.Window.Frame.Height / 2) - (height / 2));
            }

            DialogController.Window.SetFrame(new CGRect(x, y, width, height), true);

            DialogController.Show();
        }

        private ModalWindowController DialogController { get; set; }

        /// <summary>
        /// Undoes ShowDialog: it hides the lightbox, lets the window move again, dismisses the
        /// dialog and clears DialogController so the next ShowDialog can proceed. Does nothing when
        /// no dialog is open.
        /// </summary>
        private void CloseDialog(bool bIgnore)
        {
            if (DialogController == null)
            {
                return;
            }

            _lightbox.Hidden = true;
            View.Window.IsMovable = true;

            DialogController.Dismiss();
            DialogController = null;
        }

        /// <summary>
        /// The lightbox is always shown. The content is passed to the interaction service only when
        /// it is a view model; any other content just dims the window.
        /// </summary>
        private void OnLightboxRequested(LightBoxRequest req)
        {
            _lightbox.Hidden = false;
            if (req.Content is DYMO.CrossPlatform.Common.MVVM.BaseViewModel)
            {
                InteractionService.ShowDialogWindow((DYMO.CrossPlatform.Common.MVVM.BaseViewModel)req.Content);
            }
        }

        /// <summary>
        /// Hides the lightbox and asks the interaction service to close its active window.
        /// </summary>
        private void OnLightboxClosed(object obj)
        {
            _lightbox.Hidden = true;
            InteractionService.CloseActiveWindow();
        }

        /// <summary>
        /// The View Data button is shown only when the data service's current table has at least
        /// one column and is not from the address book. A null or column-less table hides it.
        /// </summary>
        private void OnDataMappingAddded(DataTable dataTable)
        {
            if (DataService.CurrentDataTable != null && DataService.CurrentDataTable.Columns.Count > 0)
            {
                _viewDataButton.Hidden = DataService.CurrentDataTable.IsFromAddressBook;
                return;
            }

            _viewDataButton.Hidden = true;
        }

		/// <summary>
		/// The binding of the label design controller's ViewModel reads _labelDesignVC, which only
		/// InitializeViewSwapBindings assigns.
		/// </summary>
		protected override void InitializeBindings ()
		{
			InitializePropertyBindings ();
			InitializeCommandBindings (); 
			InitializeViewSwapBindings ();
		}

		/// <summary>
		/// Each button uses one localized string for both its title and its tooltip. View Data
		/// starts hidden until OnDataMappingAddded shows it.
		/// </summary>
		protected override void SetControlProperties ()
		{
			base.SetControlProperties ();

			_newButton.StringValue = MainWindowLoc.New;
            _newButton.ToolTip = MainWindowLoc.New;
            _newButton.Font = UIFonts.UIFont(EFontStyle.UIButton);
            _newButton.ButtonImageName = "new-20";

            _openButton.StringValue = MainWindowLoc.Open;
            _openButton.ToolTip = MainWindowLoc.Open;
            _openButton.Font = UIFonts.UIFont(EFontStyle.UIButton);
            _openButton.ButtonImageName = "folder-20";

            _saveButton.StringValue = MainWindowLoc.Save;
            _saveButton.ToolTip = MainWindowLoc.Save;
            _saveButton.Font = UIFonts.UIFont(EFontStyle.UIButton);
            _saveButton.ButtonImageName = "save";
            _saveButton.HideHighlite = true;

            _undoButton.StringValue = MainWindowLoc.Undo;
            _undoButton.ToolTip = MainWindowLoc.Undo;
            _undoButton.ButtonImageName = "undo-20";
            _undoButton.HideHighlite = true;
            _undoButton.Font = UIFonts.UIFont(EFontStyle.UIButton);

            _redoButton.StringValue = MainWindowLoc.Redo;
            _redoButton.ToolTip = MainWindowLoc.Redo;
            _redoButton.ButtonImageName = "redo-20";
            _redoButton.HideHighlite = true;
            _redoButton.Font = UIFonts.UIFont(EFontStyle.UIButton);

            _shopButton.StringValue = MainWindowLoc.BuyLabels;
            _shopButton.ToolTip = MainWindowLoc.BuyLabels;
            _shopButton.ButtonImageName = "labels-20";
            _shopButton.HideHighlite = true;
            _shopButton.Font = UIFonts.UIFont(EFontStyle.UIButton);

            _importDataButton.StringValue = MainWindowLoc.ImportData;
            _importDataButton.ToolTip = MainWindowLoc.ImportData;
            _importDataButton.ButtonImageName = "import-20";
            _importDataButton.HideHighlite = true;
            _importDataButton.Font = UIFonts.UIFont(EFontStyle.UIButton);

            _viewDataButton.StringValue = MainWindowLoc.ViewData;
            _viewDataButton.ToolTip = MainWindowLoc.ViewData;
            _viewDataButton.ButtonImageName = "view-data-20";
            _viewDataButton.HideHighlite = true;
            _viewDataButton.Font = UIFonts.UIFont(EFontStyle.UIButton);
            _viewDataButton.Hidden = true;

            //Lightbox and Notification Styles
            _topPanelView.WantsLayer = true;
            _topPanelView.Layer.BackgroundColor = UIColors.UIMain.CGColor;

            _lightbox.Hidden = true;
            // This fill colour is also copied onto the help-bubble background views by
            // GenerateHelpBackgroundView.
            _lightbox.FillColor = NSColor.FromCalibratedRgba(64, 64, 64, 128);

            _notificationView.WantsLayer = true;
            _notificationView.Layer.CornerRadius = 5;
            _notificationTextField.SetLabelStyle(NSTextFieldExtension.EStyles.Title, UIColors.Transparent, UIColors.UIMain);

		}

        /// <summary>
        /// The four panel buttons bind HideHighlite to ActiveViewModel through a converter built
        /// from each panel's own view model, so each button's highlight follows which panel is
        /// active.
        /// </summary>
        protected void InitializePropertyBindings ()
		{
            //Top Buttons
            Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, "ActiveViewModel").ToDestination(_newButton, "HideHighlite").WithConverter(CreateButtonConverter(ViewModel.CreateNewLabelViewModel)).OneWay().Bind());
			Bindings.Add (Binding<bool>.Create ().FromSource(ViewModel, "ActiveViewModel").ToDestination(_openButton, "HideHighlite").WithConverter(CreateButtonConverter(ViewModel.OpenFileViewModel)).OneWay().Bind());
			Bindings.Add (Binding<bool>.Create ().FromSource(ViewModel, "ActiveViewModel").ToDestination(_importDataButton, "HideHighlite").WithConverter(CreateButtonConverter(ViewModel.ImportDataViewModel)).OneWay().Bind());
			Bindings.Add (Binding<bool>.Create ().FromSource(ViewModel, "ActiveViewModel").ToDestination(_viewDataButton, "HideHighlite").WithConverter(CreateButtonConverter(ViewModel.ViewDataViewModel)).OneWay().Bind());

            Bindings.Add (Binding<LabelDesignRegionViewModel>.Create ().FromSource(ViewModel, "LabelDesignVM").ToDestination(_labelDesignVC, "ViewModel").OneWay().Bind ());

            //Global Notification
            Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, "ShowNotification").ToDestination(_notificationView, "Hidden").WithConverter(new InverseBoolConverter()).OneWay().Bind());
            Bindings.Add(Binding<string>.Create().FromSource(ViewModel, "NotificationMessage").ToDestination(_notificationTextField, "StringValue").OneWay().Bind());
            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_notificationCloseButton).Execute(ViewModel.CancelNotificationCommand).Bind());
		}

		/// <summary>
		/// The title binding is made here because View.Window is only set once the view is in a
		/// window.
		/// </summary>
		public override void ViewDidAppear ()
		{
			//Bind Window Title
			Bindings.Add (Binding<string>.Create ().FromSource(ViewModel, "CurrentLabelTitle").ToDestination(View.Window, "Title").OneWay ().Bind ());
		}

		/// <summary>
		/// The getter applies the given view model's IsNotSameAs to the bound ActiveViewModel
		/// value, and the setter uses its ReverseConvertBack.
		/// </summary>
		private ValueConverter<bool> CreateButtonConverter (BaseViewModel vm)
		{
			var converter = new ValueConverter<bool> {
				PropertyGetConverter = vm.IsNotSameAs,
				PropertySetConverter = vm.ReverseConvertBack
			};

			return converter;
		}

		/// <summary>
		/// Undo and Redo run the application-wide commands. Every other button runs a command on
		/// this controller's view model.
		/// </summary>
		protected void InitializeCommandBindings ()
		{
			Bindings.Add (CommandBinding.Create ().When(_newButton).Execute (ViewModel.NewCommand).Bind ());
			Bindings.Add (CommandBinding.Create ().When(_openButton).Execute(ViewModel.OpenCommand).Bind ());
			Bindings.Add (CommandBinding.Create ().When(_saveButton).Execute(ViewModel.SaveCommand).Bind ());
			Bindings.Add (CommandBinding.Create ().When(_undoButton).Execute(ApplicationCommands.Instance.UndoCommand).Bind ());
			Bindings.Add (CommandBinding.Create ().When(_redoButton).Execute(ApplicationCommands.Instance.RedoCommand).Bind ());
			Bindings.Add (CommandBinding.Create ().When(_shopButton).Execute(ViewModel.BuyLabelsCommand).Bind ());
			Bindings.Add (CommandBinding.Create ().When(_importDataButton).Execute(ViewModel.ImportDataCommand).Bind ());
			Bindings.Add (CommandBinding.Create ().When(_viewDataButton).Execute(ViewModel.ViewDataCommand).Bind ());
			Bindings.Add (CommandBinding.Create ().When(_settingsButton).Execute(ViewModel.SettingsCommand).Bind ());
		}

		protected void InitializeViewSwapBindings ()
		{
			// Ensure this only gets executed once. InitializeViewSwapBindings can be called more than once.
			if (MainViewSwap != null && MainViewSwap.ViewSwapDelegate == null)
			{
				// The delegate pairs each view model property name with the view controller that
				// shows it. The converter below uses these pairs to turn ActiveViewModel into the
				// controller to display.
				var delegateRef = new ViewSwapDelegate();

				//Label Design
				_labelDesignVC = GetVC("LabelDesign", "LabelDesignRegion") as LabelDesignViewController;
	            // Only the label design controller gets its view model directly here. Each other
	            // panel gets it through a one-way binding kept in _persistentBindings.
	            _labelDesignVC.ViewModel  = ViewModel.LabelDesignVM;
				delegateRef.AddPair(ViewModel, "LabelDesignVM", _labelDesignVC);
				
				//Open
				var openLabelVC = GetVC("OpenLabel", "OpenLabelRegion") as OpenLabelViewController;

                delegateRef.AddPair(ViewModel, "OpenFileViewModel", openLabelVC);
                _persistentBindings.Add(Binding<OpenFileViewModel>.Create().FromSource(ViewModel, "OpenFileViewModel").ToDestination(openLabelVC, "ViewModel").OneWay().Bind());

                //ImportData
				var importDataVC = GetVC("ImportData", "ImportDataRegion") as ImportDataViewController;
				delegateRef.AddPair(ViewModel, "ImportDataViewModel", importDataVC);
                _persistentBindings.Add(Binding<ImportDataViewModel>.Create().FromSource(ViewModel, "ImportDataViewModel").ToDestination(importDataVC, "ViewModel").OneWay().Bind());

                //View Data
				var viewDataVC = GetVC("ViewData", "ViewData") as ViewDataViewController;
				delegateRef.AddPair(ViewModel, "ViewDataViewModel", viewDataVC);
	            _persistentBindings.Add(Binding<ViewDataViewModel>.Create().FromSource(ViewModel, "ViewDataViewModel").ToDestination(viewDataVC, "ViewModel").OneWay().Bind());

                //New Label
				var newLabelVC = GetVC("NewLabel", "NewLabelRegion") as NewLabelViewController;
				delegateRef.AddPair (ViewModel, "CreateNewLabelViewModel", newLabelVC);
	            _persistentBindings.Add(Binding<CreateNewLabelViewModel>.Create().FromSource(ViewModel, "CreateNewLabelViewModel").ToDestination(newLabelVC, "ViewModel").OneWay().Bind());

                //Settings
				var settingVC = GetVC("Settings", "SettingsRegion") as SettingsViewController;
				delegateRef.AddPair (ViewModel, "SettingsWindowViewModel", settingVC);
                _persistentBindings.Add(Binding<SettingsWindowViewModel>.Create().FromSource(ViewModel, "SettingsWindowViewModel").ToDestination(settingVC, "ViewModel").OneWay().Bind());
				
				// The delegate is assigned before the next binding because its converter reads
				// MainViewSwap.ViewSwapDelegate.
				MainViewSwap.ViewSwapDelegate = delegateRef;
                _persistentBindings.Add(Binding<NSViewController>.Create().FromSource(ViewModel, "ActiveViewModel").ToDestination(MainViewSwap, "CurrentViewController").WithConverter(new ViewSwapConverter(MainViewSwap.ViewSwapDelegate)).OneWay().Bind());
			}
		}

	    /// <summary>
	    /// Set by AddChildViewController when a ViewSwapController child is added.
	    /// </summary>
	    protected ViewSwapController MainViewSwap
	    {
	        get { return _mainViewSwap; }
	        set { _mainViewSwap = value; }
	    }

        private ViewSwapController _mainViewSwap;

        #region Help Bubble View

        /// <summary>
        /// Help-bubble layout: the associated view's origin is converted into this view's
        /// coordinates, and with its bounds size it forms the cutout rectangle. The window stops
        /// being resizable because the overlay frames are fixed from the current bounds.
        /// CloseHelpViews makes it resizable again.
        /// </summary>
        private void OnMacHelpBubble(MacHelpBubbleInfo info)
        {
            //1)  Close any existing help views
            CloseHelpViews();

            //2)  Get the root location of where the current HelpTooltip view is located (in window root space)
            var rootPoint = info.AssociatedView.ConvertPointToView(new CGPoint(), View);

            //3)  Generate our help views focused around that location
            AddHelpBubbleSubviews(new CGRect(rootPoint, info.AssociatedView.Bounds.Size), info);

            //4)  Make the window not resizable
            View.Window.StyleMask &= ~NSWindowStyle.Resizable;
        }

        /// <summary>
        /// Payload is ignored. Any close event removes the overlays and restores resizing.
        /// </summary>
        private void OnMacHelpBubbleClosed(object obj)
        {
            CloseHelpViews();
        }

        /// <summary>
        /// Surrounds the cutout with four tinted views and adds the bubble on top. Example: with an
        /// 800x600 view and a cutout at (100,200) of size 50x40, the strips are above
        /// (100,240,50,360), left (0,0,100,600), right (150,0,650,600) and below (100,0,50,200).
        /// </summary>
        private void AddHelpBubbleSubviews(CGRect rect, MacHelpBubbleInfo info)
        {
            NSView topView = GenerateHelpBackgroundView(new CGRect(rect.Left, rect.Bottom, rect.Width, View.Bounds.Height - rect.Bottom));
            View.AddSubview(topView);

            NSView leftView = GenerateHelpBackgroundView(new CGRect(0, 0, rect.Left, View.Bounds.Height));
            View.AddSubview(leftView);

			NSView rightView = GenerateHelpBackgroundView(new CGRect(rect.Right, 0, View.Bounds.Width - rect.Right, View.Bounds.Height));
            View.AddSubview(rightView);

            NSView bottomView = GenerateHelpBackgroundView(new CGRect(rect.Left, 0, rect.Width, rect.Top));
            View.AddSubview(bottomView);

            CGRect infoRect = GetRectForBubble(rect, info);
            HelpBubbleView helpBubbleView = new HelpBubbleView(infoRect);
            helpBubbleView.SetInfo(info);
            // The bubble is added last, so it sits above the four background views.
            View.AddSubview(helpBubbleView);

            _helpBackgroundViews.Add(topView);
            _helpBackgroundViews.Add(leftView);
            _helpBackgroundViews.Add(bottomView);
            _helpBackgroundViews.Add(rightView);
            _helpBackgroundViews.Add(helpBubbleView);
        }

        /// <summary>
        /// The bubble is always 440x202. Bottom and Top (or Above) centre it on the cutout horizontally;
        /// LeftLowerHelf puts it left of the cutout, beside its lower half. Left
        /// aligns its left edge with the cutout's left edge. Right centres it vertically beside the
        /// cutout. Example: a cutout with midX 125 gives a Bottom bubble at x = -95, which can
        /// extend past the view's edge. Nothing here clamps it into the view.
        /// </summary>
        private CGRect GetRectForBubble(CGRect cutoutRect, MacHelpBubbleInfo info)
        {
            // Example for Right: a cutout at (100,200) of size 50x40 has Right 150 and midY 220,
            // so the bubble frame is (150,119,440,202).
            switch (info.BubblePlacement)
            {
                case Application.AllPlatforms.Enums.EBubblePlacement.Bottom:
                    return new CGRect(cutoutRect.GetMidX() - 220, cutoutRect.Bottom, 440, 202);

                case Application.AllPlatforms.Enums.EBubblePlacement.Above:
                case Application.AllPlatforms.Enums.EBubblePlacement.Top:
                    return new CGRect(cutoutRect.GetMidX() - 220,
                                      cutoutRect.Top - 202, 440, 202);
                
                case Application.AllPlatforms.Enums.EBubblePlacement.Left:
                    return new CGRect(cutoutRect.Left, cutoutRect.Top - 202, 440, 202);

                case Application.AllPlatforms.Enums.EBubblePlacement.Right:
                    return new CGRect(cutoutRect.Right, cutoutRect.GetMidY() - 101, 440, 202);

                case Application.AllPlatforms.Enums.EBubblePlacement.LeftLowerHelf:
                    return new CGRect(cutoutRect.Left - 440, cutoutRect.GetMidY(), 440, 202);

            }

            // Placements not handled above fall through to an empty rectangle at the origin.
            return new CGRect();
        }

        /// <summary>
        /// Each strip takes its layer colour from the lightbox fill, so the help overlay dims like
        /// the dialog lightbox.
        /// </summary>
        private NSView GenerateHelpBackgroundView(CGRect rect)
        {
            HelpBubbleBackgroundView view = new HelpBubbleBackgroundView();
            view.WantsLayer = true;
            view.Layer.BackgroundColor = _lightbox.FillColor.CGColor;
            view.Frame = rect;

            return view;
        }

        /// <summary>
        /// Removes every stored overlay view and empties the list, so a second call does nothing to
        /// the views. The window's Resizable flag is set whether or not a bubble was showing.
        /// </summary>
        private void CloseHelpViews()
        {
            foreach (NSView v in _helpBackgroundViews)
            {
                v.RemoveFromSuperview();
            }

            _helpBackgroundViews.Clear();
            View.Window.StyleMask |= NSWindowStyle.Resizable;

        }

        /// <summary>
        /// Background strip that claims the mouse. Clicks on it go nowhere else and instead publish
        /// a click-away event.
        /// </summary>
        class HelpBubbleBackgroundView : NSView
        {
            /// <summary>
            /// Returns itself for any point it is asked about, so clicks routed here are not passed
            /// to the controls underneath.
            /// </summary>
            public override NSView HitTest(CGPoint aPoint)
            {
                return this;
            }

            public override void MouseDown(NSEvent theEvent)
            {
                // The event service is resolved on every click. The click-away event carries this
                // view as its payload.
                var _eventService = ServiceLocator.Instance.CreateServiceFromInterface<CrossPlatform.Services.Interfaces.IDYMOEventService>().Value;
                _eventService.GetEvent<MacHelpBubbleClickAwayEvent>().Publish(this);
            }
        }

        #endregion

        #region Outlets

        [Outlet]
        TopPanelButtonControl _importDataButton { get; set; }

        /// <summary>
        /// Dimming box shown under modal dialogs and lightbox requests. Its FillColor also tints
        /// the help-bubble strips.
        /// </summary>
        [Outlet]
        NSBox _lightbox { get; set; }

        [Outlet]
        TopPanelButtonControl _newButton { get; set; }

        [Outlet]
        NSButton _notificationCloseButton { get; set; }

        [Outlet]
        NSTextField _notificationTextField { get; set; }

        [Outlet]
        NSView _notificationView { get; set; }

        [Outlet]
        TopPanelButtonControl _openButton { get; set; }

        [Outlet]
        TopPanelButtonControl _redoButton { get; set; }

        [Outlet]
        TopPanelButtonControl _saveButton { get; set; }

        [Outlet]
        TopPanelButtonControl _settingsButton { get; set; }

        [Outlet]
        TopPanelButtonControl _shopButton { get; set; }

        [Outlet]
        NSView _topPanelView { get; set; }

        [Outlet]
        TopPanelButtonControl _undoButton { get; set; }

        [Outlet]
        NSTextField _undoCountTextField { get; set; }

        [Outlet]
        TopPanelButtonControl _viewDataButton { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears its reference, so a repeated call skips the
        /// ones already released.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (_viewDataButton != null) {
                _viewDataButton.Dispose ();
                _viewDataButton = null;
            }

            if (_importDataButton != null) {
                _importDataButton.Dispose ();
                _importDataButton = null;
            }

            if (_lightbox != null) {
                _lightbox.Dispose ();
                _lightbox = null;
            }

            if (_newButton != null) {
                _newButton.Dispose ();
                _newButton = null;
            }

            if (_notificationCloseButton != null) {
                _notificationCloseButton.Dispose ();
                _notificationCloseButton = null;
            }

            if (_notificationTextField != null) {
                _notificationTextField.Dispose ();
                _notificationTextField = null;
            }

            if (_notificationView != null) {
                _notificationView.Dispose ();
                _notificationView = null;
            }

            if (_openButton != null) {
                _openButton.Dispose ();
                _openButton = null;
            }

            if (_redoButton != null) {
                _redoButton.Dispose ();
                _redoButton = null;
            }

            if (_saveButton != null) {
                _saveButton.Dispose ();
                _saveButton = null;
            }

            if (_settingsButton != null) {
                _settingsButton.Dispose ();
                _settingsButton = null;
            }

            if (_shopButton != null) {
                _shopButton.Dispose ();
                _shopButton = null;
            }

            if (_topPanelView != null) {
                _topPanelView.Dispose ();
                _topPanelView = null;
            }

            if (_undoButton != null) {
                _undoButton.Dispose ();
                _undoButton = null;
            }

            if (_undoCountTextField != null) {
                _undoCountTextField.Dispose ();
                _undoCountTextField = null;
            }
        }

        #endregion
    }
}
