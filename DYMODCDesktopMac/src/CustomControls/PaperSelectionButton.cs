/*
 * File : PaperSelectionButton.cs
 */
using System;
using System.Linq;
using System.Windows.Input;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.Views;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    /// <summary>
    /// A pop-up button whose face is loaded from the "PaperSelectionButton" nib and whose single
    /// menu item is a LabelSelectionMenuItem. The item's search, selection, cancel and confirm
    /// callbacks are re-raised as this control's events or turned into OKCommand and CancelCommand
    /// calls.
    /// </summary>
    [Register("PaperSelectionButton")]
    public class PaperSelectionButton : BasePopUpButton
    {
        #region Private Fields

        private LabelSelectionMenuItem _labelSelectionMenuItem;
        /// <summary>
        /// Mirrors the mode last passed to SetMode, so the cancel handler and UpdateRollStatusViews
        /// can pick which roll-status control to show.
        /// </summary>
        private LabelSelectionMenuItem.ELabelSelectionMode _mode;
        private EnumerableCollection<MultipleLabelInfoWrapper> _wrappers;
        private ILabelInfo<IPaperInfo> _currentLabelInfo;
        private IPrinterCommunication _printerCommunication;
        private ICommand _switchLabelsCommand;

        #endregion

        #region Public Events

        public event EventHandler CurrentLabelInfoChanged;
        public event EventHandler SearchTextChanged;
        public event EventHandler SelectionChanged;
        public event EventHandler SelectionConfirmed;
        public event EventHandler ButtonOpened;

        #endregion

        #region Public Properties

        public string SearchText { get; set; }

        /// <summary>
        /// Set from the menu item's SelectionChanged callback just before this control raises its
        /// own SelectionChanged.
        /// </summary>
        public MultipleLabelInfoWrapper SelectedWrapper { get; set; }

        public ICommand OKCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public LabelSelectionMenuItem LabelSelectionMenuItem => _labelSelectionMenuItem;

        /// <summary>
        /// The setter also hands the same collection to the menu item, so both always refer to one
        /// list. It must be set before the menu opens, because PopupVisibilityChanged queries it.
        /// </summary>
        public EnumerableCollection<MultipleLabelInfoWrapper> Wrappers
        {
            get => _wrappers;
            set
            {
                _wrappers = value;
                _labelSelectionMenuItem.Wrappers = value;
            }
        }

        public ILabelInfo<IPaperInfo> CurrentLabelInfo
        {
            get => _currentLabelInfo;
            set
            {
                // Equals is called on the incoming value, so it must not be null. Assigning an
                // equal label info does nothing: no event fires and the views are not refreshed.
                if (!value.Equals(_currentLabelInfo))
                {
                    _currentLabelInfo = value;
                    // Listeners are notified before the views are refreshed; the refresh itself is
                    // queued onto the main thread.
                    CurrentLabelInfoChanged?.Invoke(this, new EventArgs());
                    UpdateViews();
                }
            }
        }

        public IPrinterCommunication PrinterCommunication
        {
            get => _printerCommunication;
            set
            {
                // Handlers are detached from the old communication object before the field is
                // replaced, so an old printer can no longer trigger refreshes of this control.
                if (_printerCommunication is IPrinterConnected)
                    ((IPrinterConnected)_printerCommunication).ConnectionChanged -= Pc_ConnectionChanged;

                if (_printerCommunication is IRollStatus)
                    ((IRollStatus)_printerCommunication).RollStatusChanged -= OnRollStatusChanged;

                _printerCommunication = value;
                // An object that does not implement IRollStatus gives null here, so both
                // roll-status controls lose their source.
                _rollStatusControl.RollStatus = value as IRollStatus;
                _rollStatusControlLarge.RollStatus = value as IRollStatus;
                _labelSelectionMenuItem.PrinterCommunication = PrinterCommunication;

                if (value is IPrinterConnected)
                    ((IPrinterConnected)value).ConnectionChanged += Pc_ConnectionChanged;

                // The field already holds the new value at this point, so this subscribes the new
                // object.
                if (_printerCommunication is IRollStatus)
                    ((IRollStatus)_printerCommunication).RollStatusChanged += OnRollStatusChanged;

                UpdateViews();
            }
        }

        public ICommand SwitchLabelsCommand
        {
            get => _switchLabelsCommand;
            set
            {
                _switchLabelsCommand = value;
                // Only the large roll-status control receives the command; the small one has no
                // switch action.
                _rollStatusControlLarge.SwitchCommand = value;
            }
        }

        #endregion

        #region Constructors

        public PaperSelectionButton(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public PaperSelectionButton(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        [Export("initWithFrame:")]
        public PaperSelectionButton(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The chevron direction depends on where the menu opens. Below the button it points up
        /// while open, above it points down. Nothing happens until the outlets are
        /// loaded.
        /// </summary>
        protected override void PopupVisibilityChanged(bool isOpen)
        {
            if (_chevronImageView == null)
                return;
            
            if (PopUpLocation == EPopUpLocation.Below)
                _chevronImageView.Image = NSImage.ImageNamed(isOpen ? "chevron-up" : "chevron-down");
            else
                _chevronImageView.Image = NSImage.ImageNamed(isOpen ? "chevron-down" : "chevron-up");

            if (isOpen)
            {
                ButtonOpened?.Invoke(this, new EventArgs());
                // The menu item is prepared with the first wrapper that contains the current label
                // and is not in the TubesAndRibbons group. If no wrapper matches, null is passed.
                _labelSelectionMenuItem.PrepareForAppearance(Wrappers.Where(p => p.ContainsCurrent && p.GroupType != ELabelGroupType.TubesAndRibbons).FirstOrDefault());
            }
        }

        public void SetLabelPreviewVisibility(bool isVisible)
        {
            // 76 points shows the label preview; 0 collapses its width so it takes no room.
            _labelViewerWidthConstraint.Constant = isVisible ? 76 : 0;
        }

        /// <summary>
        /// Normal mode uses the small roll-status control and every other mode uses the large one.
        /// UpdateRollStatusViews can still hide both while no connected roll-status printer is
        /// present.
        /// </summary>
        public void SetMode(LabelSelectionMenuItem.ELabelSelectionMode mode)
        {
            _labelSelectionMenuItem.SetMode(mode);
            _mode = mode;

            if (mode == LabelSelectionMenuItem.ELabelSelectionMode.Normal)
            {
                _rollStatusControl.Hidden = false;
                _rollStatusControlLarge.Hidden = true;
            }
            else
            {
                _rollStatusControl.Hidden = true;
                _rollStatusControlLarge.Hidden = false;
            }
        }

        #endregion

        #region Private Methods

        private void Initialize()
        {
            // Loading the nib with this control as owner fills the outlet properties. Every later
            // step in Initialize depends on those outlets.
            NSBundle.MainBundle.LoadNibNamed("PaperSelectionButton", this, out NSArray topLevelObjects);

            // The nib's content view becomes the button face and resizes with the control in both
            // directions.
            ButtonView = _contentView;
            _contentView.Frame = Bounds;
            _contentView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            SetStyles();

            // Stops AppKit from greying out the custom menu item on its own.
            PopUpMenu.AutoEnablesItems = false;

            //
            // LabelSelectionMenuItem
            //
            _labelSelectionMenuItem = new LabelSelectionMenuItem();
            // During construction the backing field still holds its default null; the
            // PrinterCommunication setter passes the real object on later.
            _labelSelectionMenuItem.PrinterCommunication = PrinterCommunication;

            AddMenuItem(_labelSelectionMenuItem);
            _labelSelectionMenuItem.SearchTextChanged += (object sender, string text) =>
            {
                SearchText = text;
                SearchTextChanged?.Invoke(this, new EventArgs());
            };

            _labelSelectionMenuItem.SelectionChanged += (object sender, MultipleLabelInfoWrapper wrapper) =>
            {
                SelectedWrapper = wrapper;
                SelectionChanged?.Invoke(this, new EventArgs());
                // A wrapper holding a single label info needs no further choice, so the menu
                // closes at once. A wrapper holding several keeps the menu open for the detail
                // selection.
                if (!wrapper.ContainsMoreThanOneLabelInfo)
                    PopUpMenu.CancelTracking();
            };

            _labelSelectionMenuItem.SelectionCancelled += (object sender, EventArgs args) =>
            {
                // CancelCommand must be assigned before the user can cancel. The menu closes here
                // only in DetailsOnly mode, otherwise the list stays open.
                CancelCommand.Execute(null);

                if (_mode == LabelSelectionMenuItem.ELabelSelectionMode.DetailsOnly)
                    PopUpMenu.CancelTracking();
            };

            _labelSelectionMenuItem.SelectionConfirmed += (object sender, EventArgs args) =>
            {
                // OKCommand must be assigned beforehand; confirming always closes the menu after
                // the command runs.
                OKCommand.Execute(null);
                PopUpMenu.CancelTracking();
            };

            _rollStatusControlLarge.IsLarge = true;
        }

        private void SetStyles()
        {
            _paperNameTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.UIMain, UIColors.TextColor);
            _skuTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);
            _dimensionsTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);
        }

        /// <summary>
        /// Everything runs inside InvokeOnMainThread because callers include printer event
        /// handlers, and the view updates themselves must run on the main thread. CurrentLabelInfo
        /// must be non-null when the queued block runs.
        /// </summary>
        private void UpdateViews()
        {
            var invoker = new NSObject();
            invoker.InvokeOnMainThread(() =>
            {
                _paperNameTextField.StringValue = CurrentLabelInfo.LongName;
                _skuTextField.StringValue = CurrentLabelInfo.SKU;
                _dimensionsTextField.StringValue = CurrentLabelInfo.DisplayName;

                ILabel<ILayoutManager> label = null;

                // A die-cut info gets a dynamic label and a continuous info gets a continuous
                // label. Any other type leaves label null, which is assigned to the viewer
                // unchanged.
                if (CurrentLabelInfo is DieCutLabelInfo)
                    label = LabelFactory.CreateDynamicLabel((IDieCutLabelInfo)CurrentLabelInfo);
                else if (CurrentLabelInfo is ContinuousLabelInfo)
                    label = LabelFactory.CreateContinuousLabel((IContinuousLabelInfo)CurrentLabelInfo);

                _labelViewerControl.Label = label;

                UpdateRollStatusViews();
            });
        }

        /// <summary>
        /// Raised by the printer on connection changes; refreshing the full view also re-evaluates
        /// roll-status visibility.
        /// </summary>
        void Pc_ConnectionChanged(object sender, bool e)
        {
            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                UpdateViews();
            });
        }

        /// <summary>
        /// Visibility follows this rule. Connected with roll status and in DetailsOnly mode shows
        /// only the large control. Connected with roll status and in any other mode shows only the
        /// small control. Not connected, or no roll-status support, hides both.
        /// </summary>
        private void UpdateRollStatusViews()
        {
            var rollStatus = PrinterCommunication as IRollStatus;
            var pc = PrinterCommunication as IPrinterConnected;

            if (pc != null && pc.Connected && rollStatus != null)
            {
                if (_mode == LabelSelectionMenuItem.ELabelSelectionMode.DetailsOnly)
                {
                    _rollStatusControl.Hidden = true;
                    _rollStatusControlLarge.Hidden = false;
                }
                else
                {
                    _rollStatusControl.Hidden = false;
                    _rollStatusControlLarge.Hidden = true;
                }
            }
            else
            {
                _rollStatusControl.Hidden = true;
                _rollStatusControlLarge.Hidden = true;
            }

            // The current label info is pushed to both controls whether or not they are visible,
            // so they are up to date when shown.
            _rollStatusControl.LabelInfoWrapper = CurrentLabelInfo;
            _rollStatusControlLarge.LabelInfoWrapper = CurrentLabelInfo;
            _rollStatusControl.ShowNotInPrinterMessage = true;
            _rollStatusControlLarge.ShowNotInPrinterMessage = true;
            _rollStatusControlLarge.ShowSwitchText = true;
        }

        /// <summary>
        /// Roll-status changes refresh only the roll-status controls, not the name, SKU or preview.
        /// </summary>
        private void OnRollStatusChanged(object sender, EventArgs e)
        {
            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                UpdateRollStatusViews();
            });
        }
        #endregion

        #region Outlets

        [Outlet]
        private NSImageView _chevronImageView { get; set; }

        [Outlet]
        private NSView _contentView { get; set; }

        [Outlet]
        private NSTextField _dimensionsTextField { get; set; }

        [Outlet]
        private LabelViewerControl _labelViewerControl { get; set; }

        [Outlet]
        private NSLayoutConstraint _labelViewerWidthConstraint { get; set; }

        [Outlet]
        private NSTextField _paperNameTextField { get; set; }

        [Outlet]
        private RollStatusControl _rollStatusControl { get; set; }

        [Outlet]
        private RollStatusControl _rollStatusControlLarge { get; set; }

        [Outlet]
        private NSTextField _skuTextField { get; set; }

        /// <summary>
        /// Each outlet is disposed and set to null when present. Because the fields become null,
        /// PopupVisibilityChanged returns early afterwards rather than touching a released chevron
        /// view.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (_chevronImageView != null)
            {
                _chevronImageView.Dispose();
                _chevronImageView = null;
            }

            if (_contentView != null)
            {
                _contentView.Dispose();
                _contentView = null;
            }

            if (_dimensionsTextField != null)
            {
                _dimensionsTextField.Dispose();
                _dimensionsTextField = null;
            }

            if (_labelViewerControl != null)
            {
                _labelViewerControl.Dispose();
                _labelViewerControl = null;
            }

            if (_labelViewerWidthConstraint != null)
            {
                _labelViewerWidthConstraint.Dispose();
                _labelViewerWidthConstraint = null;
            }

            if (_paperNameTextField != null)
            {
                _paperNameTextField.Dispose();
                _paperNameTextField = null;
            }

            if (_skuTextField != null)
            {
                _skuTextField.Dispose();
                _skuTextField = null;
            }

            if (_rollStatusControl != null)
            {
                _rollStatusControl.Dispose();
                _rollStatusControl = null;
            }

            if (_rollStatusControlLarge != null)
            {
                _rollStatusControlLarge.Dispose();
                _rollStatusControlLarge = null;
            }
        }

        #endregion
    }
}
