using System;
using DYMO.Application.AllPlatforms.Enums;
using DYMO.Application.AllPlatforms.Resources.Localization;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.DCDesktop.Mac.DYMOEvents;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using AppKit;
using DYMO.Application.Mac;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    /// <summary>
    /// Help tip bubble loaded from the "HelpBubbleView" nib, with a pointer triangle, title,
    /// message, step dots and previous, next and don't-show-again controls.
    /// </summary>
    [Register("HelpBubbleView")]
    public class HelpBubbleView : NSView
    {
        EBubblePlacement _bubblePlacement;
        HelpTipToken _helpTipToken;
        int _totalTipCount;
        int _currentTipIndex;

        public HelpBubbleView (IntPtr handle) : base (handle)
        {
            Initialize();
        }
        [Export("initWithCoder:")]
        public HelpBubbleView(Foundation.NSCoder coder) : base(coder)
        {
            Initialize();
        }
        [Export("initWithFrame:")]
        public HelpBubbleView(CoreGraphics.CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        void Initialize()
        {
            // The nib must connect _mainView and the other outlets to this instance before they
            // are used below, or AddSubview and SetStyles hit null.
            NSBundle.MainBundle.LoadNibNamed("HelpBubbleView", this, out NSArray objects);
            AddSubview(_mainView);

            SetStyles();

            IDYMOEventService eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
            // Subscribes on every construction and is never unsubscribed, so a click-away event
            // reaches every bubble created so far.
            eventService.GetEvent<MacHelpBubbleClickAwayEvent>().Subscribe(OnHelpBubbleClickAway);
        }

        void SetStyles()
        {
            _borderView.WantsLayer = true;
            _borderView.Layer.CornerRadius = 5;
            _borderView.Layer.BackgroundColor = UIColors.UIMain.CGColor;
        }

        /// <summary>
        /// The localized strings are looked up by the tip token name plus "Header" or "Content"; a
        /// missing key gives null text.
        /// </summary>
        public void SetInfo(MacHelpBubbleInfo info)
        { 
            _titleTextField.StringValue = HelpBubblesLoc.ResourceManager.GetString(info.Bundle.HelpTipToken.Name + "Header");
            _messageTextField.StringValue = HelpBubblesLoc.ResourceManager.GetString(info.Bundle.HelpTipToken.Name + "Content");
            _dontShowCheckBox.Title = HelpBubblesLoc.DontShow;

            _previousButton.Hidden = info.Bundle.TipIndex == 0;
            // On the last tip the next button shows a check mark, and onNext then closes instead
            // of advancing.
            if(info.Bundle.TipIndex == info.Bundle.TipCount - 1)
            {
                _nextButton.Image = NSImage.ImageNamed("check-20");
            }

            _bubblePlacement = info.BubblePlacement;
            _helpTipToken = info.Bundle.HelpTipToken;
            _totalTipCount = info.Bundle.TipCount;
            _currentTipIndex = info.Bundle.TipIndex;

            ConfigureDots();
        }

        /// <summary>
        /// Draws the pointer triangle on the edge given by the placement; the bubble body is inset
        /// about 11 points so the triangle fits outside it.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            using (var iconContext = NSGraphicsContext.CurrentContext.CGContext)
            {
                iconContext.SetFillColor(UIColors.UIMain.CGColor);
                switch (_bubblePlacement)
                {
                    case EBubblePlacement.Down:
                        iconContext.MoveTo(Frame.Width / 2 - 10, Frame.Height - 11);
                        iconContext.AddLineToPoint(Frame.Width / 2, Frame.Height );
                        iconContext.AddLineToPoint(Frame.Width / 2 + 10, Frame.Height - 11);
                        break;
                    case EBubblePlacement.Up:
                        iconContext.MoveTo(Frame.Width / 2 - 10, 11);
                        iconContext.AddLineToPoint(Frame.Width / 2 + 10, 11);
                        iconContext.AddLineToPoint(Frame.Width / 2, 0);
                        break;
                    case EBubblePlacement.Right:
                        // For Right, the pointer sits at a fixed x of 30–50 on the top edge rather
                        // than centred.
                        iconContext.MoveTo(30, Frame.Height - 11);
                        iconContext.AddLineToPoint(50, Frame.Height - 11);
                        iconContext.AddLineToPoint(40, Frame.Height);
                        break;
                    case EBubblePlacement.Left:
                        iconContext.MoveTo(11, Frame.Height / 2 - 10);
                        iconContext.AddLineToPoint(11, Frame.Height / 2 + 10);
                        iconContext.AddLineToPoint(0, Frame.Height / 2);
                        break;
                }

                iconContext.ClosePath();
                iconContext.FillPath();
            }
        }

        /// <summary>
        /// Rebuilds one 8×8 round dot per tip, with the current tip highlighted; removing first
        /// keeps repeated SetInfo calls from stacking dots.
        /// </summary>
        void ConfigureDots()
        {
            foreach (var view in _dotStackView.Subviews)
            {
                view.RemoveFromSuperview();
            }

            for (int i = 0; i < _totalTipCount; i++)
            {
                var dotBox = new NSBox(new CGRect(0, 0, 8, 8)) { TitlePosition = NSTitlePosition.NoTitle, CornerRadius = 4 };
                dotBox.BoxType = NSBoxType.NSBoxCustom;
                dotBox.BorderType = NSBorderType.LineBorder;
                dotBox.BorderColor = i == _currentTipIndex ? UIColors.DYMOColor : UIColors.BorderBrush;
                dotBox.FillColor = i == _currentTipIndex ? UIColors.DYMOColor : UIColors.BorderBrush;
                _dotStackView.AddArrangedSubview(dotBox);
            }
        }

        void OnHelpBubbleClickAway(object obj)
        {
            onClose(null);
        }

        [Outlet]
        NSView _borderView { get; set; }

        [Outlet]
        NSButton _dontShowCheckBox { get; set; }

        [Outlet]
        NSStackView _dotStackView { get; set; }

        [Outlet]
        NSView _mainView { get; set; }

        [Outlet]
        NSTextField _messageTextField { get; set; }

        [Outlet]
        NSButton _nextButton { get; set; }

        [Outlet]
        NSButton _previousButton { get; set; }

        [Outlet]
        NSTextField _titleTextField { get; set; }

        [Action("onClose:")]
        void onClose(NSObject sender)
        {
            // Publishes the closed event before storing the don't-show choice, so handlers run
            // before the help service is told.
            IDYMOEventService eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
            eventService.GetEvent<MacHelpBubbleClosedEvent>().Publish(this);
            if (_dontShowCheckBox.State == NSCellStateValue.On)
            {
                IHelpService helpService = ServiceLocator.Instance.CreateServiceFromInterface<IHelpService>().Value;
                helpService.DoNotShowAgain(_helpTipToken);
            }
        }

        [Action("onDontShowAgain:")]
        void onDontShowAgain(NSObject sender)
        {
            // While "don't show again" is ticked, navigation is hidden so the only way out is
            // closing.
            _previousButton.Hidden = _dontShowCheckBox.State == NSCellStateValue.On;
            _nextButton.Hidden = _dontShowCheckBox.State == NSCellStateValue.On;
        }

        [Action("onNext:")]
        void onNext(NSObject sender)
        {
            if (_currentTipIndex == _totalTipCount - 1)
            {
                onClose(null);
                return;
            }
            IHelpService helpService = ServiceLocator.Instance.CreateServiceFromInterface<IHelpService>().Value;
            helpService.CurrentHelpTipToken = helpService.NextHelpTipToken;
        }

        [Action("onPrevious:")]
        void onPrevious(NSObject sender)
        {
            IHelpService helpService = ServiceLocator.Instance.CreateServiceFromInterface<IHelpService>().Value;
            helpService.CurrentHelpTipToken = helpService.PreviousHelpTipToken;
        }

        void ReleaseDesignerOutlets()
        {
            if (_borderView != null)
            {
                _borderView.Dispose();
                _borderView = null;
            }

            if (_dontShowCheckBox != null)
            {
                _dontShowCheckBox.Dispose();
                _dontShowCheckBox = null;
            }

            if (_dotStackView != null)
            {
                _dotStackView.Dispose();
                _dotStackView = null;
            }

            if (_mainView != null)
            {
                _mainView.Dispose();
                _mainView = null;
            }

            if (_messageTextField != null)
            {
                _messageTextField.Dispose();
                _messageTextField = null;
            }

            if (_nextButton != null)
            {
                _nextButton.Dispose();
                _nextButton = null;
            }

            if (_previousButton != null)
            {
                _previousButton.Dispose();
                _previousButton = null;
            }

            if (_titleTextField != null)
            {
                _titleTextField.Dispose();
                _titleTextField = null;
            }
        }
    }
}
