/*
 * Shows a borderless, untitled box with a 10x10 chevron image near its right edge, swapping a down
 * image for an up image to show whether a popup is open. The constructor sets the frame, then
 * styles the box and builds the chevron through an overridable layout hook, which runs before any
 * subclass constructor body. Resizing moves the chevron again, and Enabled is passed on to the
 * chevron view.
 */
using DYMO.Application.Mac.Styles;
using CoreGraphics;
using AppKit;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    public class BaseChevronButtonView : NSBox, IViewSupportsChevron
    {
        private bool _enabled;

        public BaseChevronButtonView(CGRect frame)
        {
            // Frame must be set before Initialize, because ChevronRect reads Frame's width and
            // height.
            Frame = frame;
            Initialize();
        }

        protected void Initialize()
        {
            // Initialize styles
            BoxType = NSBoxType.NSBoxCustom;
            BorderType = NSBorderType.NoBorder;
            // Border and fill both use BackgroundColor, which is transparent unless a subclass
            // overrides it.
            BorderColor = BackgroundColor;
            FillColor = BackgroundColor;
            TitlePosition = NSTitlePosition.NoTitle;
            ContentViewMargins = new CGSize();

            WantsLayer = true;

            // Create and Initialize views
            InitializeLayout();
        }

        protected virtual void InitializeLayout()
        {
            // chevron
            ChevronView = new NSImageView(ChevronRect);
            ChevronView.Image = ChevronNoPopup;
            AddSubview(ChevronView);
        }

        protected CGRect ChevronRect
        {
            get
            {
                // For a 100x30 frame the chevron sits at (80, 10): centred vertically, with a
                // 10-point gap on the right.
                return new CGRect(new CGPoint(Frame.Width - 20, (Frame.Height - 10) / 2), new CGSize(10, 10));
            }
        }

        protected virtual NSColor BackgroundColor
        {
            get { return UIColors.Transparent; }
        }

        protected virtual NSImageView ChevronView { get; set; }
        protected virtual NSImage ChevronNoPopup { get { return NSImage.ImageNamed("chevron-down"); } }
        protected virtual NSImage ChevronPopup { get { return NSImage.ImageNamed("chevron-up"); } }

        public override void SetFrameSize(CGSize newSize)
        {
            base.SetFrameSize(newSize);

            // ChevronView stays null until InitializeLayout runs, so a resize before then skips
            // repositioning.
            if (ChevronView != null)
            {
                ChevronView.Frame = ChevronRect;
            }
        }

        public bool PopupVisible
        {
            set
            {
                if (value)
                {
                    ChevronView.Image = ChevronPopup;
                }
                else
                {
                    ChevronView.Image = ChevronNoPopup;
                }
            }
        }

        public virtual bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;

                // Reading through the virtual getter means a subclass override of Enabled decides
                // the value the chevron gets.
                ChevronView.Enabled = Enabled;
            }
        }
    }
}
