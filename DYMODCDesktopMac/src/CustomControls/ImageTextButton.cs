/*
 * A clickable control that lays out a small icon and a one-line label side by side and raises
 * Clicked on a single mouse-up. All three constructors end in Initialize, which builds both
 * subviews from the Frame the control has at that moment. The Title and ImageName setters then
 * write straight into those subviews. UpdateTrackingAreas keeps exactly one mouse-tracking area
 * registered over the current bounds.
 */
using System;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Styles;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Register("ImageTextButton")]
    public class ImageTextButton : NSControl
    {
        #region Constructors

        public ImageTextButton(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ImageTextButton(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public ImageTextButton(CGRect frame)
        {
            Frame = frame;
            Initialize();
        }

        /// <summary>
        /// Positions are computed once from Frame, so the subviews do not follow later frame
        /// changes. For a 30-point-high frame the icon sits at x 20, y 7.5 with size 15×15. The
        /// text starts at x 20+5+15 = 40, y (30−14)/2+2 = 10, and is Frame.Width − 40 wide.
        /// </summary>
        private void Initialize()
        {
            float iconHeight = 15;
            float iconInset = 20;
            float textLeadingInset = 5;
            float textHeight = 14;

            var imageViewFrame = new CGRect(new CGPoint(iconInset, (Frame.Height - iconHeight) / 2), new CGSize(iconHeight, iconHeight));
            float textX = iconInset + textLeadingInset + iconHeight;
            var textFieldFrame = new CGRect(new CGPoint(textX, ((Frame.Height - textHeight) / 2) + 2), new CGSize(Frame.Width - textX, textHeight));

            ImageView = new NSImageView(imageViewFrame);
            AddSubview(ImageView);

            TextField = new NSTextField(textFieldFrame);
            TextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent);
            AddSubview(TextField);
        }

        #endregion

        #region Private Fields

        protected NSImageView ImageView
        {
            get;
            set;
        }

        protected NSTextField TextField
        {
            get;
            set;
        }


        private NSTrackingArea _trackingArea
        {
            get;
            set;
        }

        #endregion

        #region Public Events

        public event EventHandler Clicked;

        #endregion

        #region Public Fields

        /// <summary>
        /// Write-only; it relies on TextField, which every constructor creates through Initialize.
        /// </summary>
        public string Title
        {
            set => TextField.StringValue = value;
        }

        public string ImageName
        {
            set => ImageView.Image = NSImage.ImageNamed(value);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// AppKit calls this when the view's geometry changes. The previous area is removed first
        /// so repeated calls do not stack areas, and the new one is sized to the current Bounds.
        /// </summary>
        public override void UpdateTrackingAreas()
        {
            if (_trackingArea != null)
                RemoveTrackingArea(_trackingArea);

            _trackingArea = new NSTrackingArea(Bounds, (NSTrackingAreaOptions.MouseEnteredAndExited |
                                                        NSTrackingAreaOptions.MouseMoved |
                                                        NSTrackingAreaOptions.ActiveInKeyWindow |
                                                        NSTrackingAreaOptions.ActiveAlways), this, null);

            AddTrackingArea(_trackingArea);
        }

        /// <summary>
        /// Only a release with ClickCount 1 raises Clicked, so the second release of a double click
        /// (ClickCount 2) is ignored.
        /// </summary>
        public override void MouseUp(NSEvent theEvent)
        {
            if (theEvent.ClickCount == 1 && Clicked != null)
                Clicked(this, EventArgs.Empty);
        }

        #endregion
    }
}
