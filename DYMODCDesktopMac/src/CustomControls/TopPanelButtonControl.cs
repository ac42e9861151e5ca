/*
 * A toolbar button built from four subviews: a hover backdrop box, a 20-point icon, a caption text
 * field and a thin highlight bar along the bottom. Their frames are computed once in Initialize
 * from the Frame the control was created with. A tracking area toggles HideMouseOver on mouse
 * enter and exit, and MouseUp raises OnCommandInitiated only while the pointer is over the enabled
 * control. Enabled is passed on to the icon and caption, and while the control is disabled, any
 * HideMouseOver assignment keeps the hover box hidden.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Register("TopPanelButtonControl")]
    [System.ComponentModel.DesignTimeVisible(true)]
    public class TopPanelButtonControl : NSControl, ICommandInitiatedWithEnabling
    {
        //transparent background
        //image height is 20

        private bool _hideHighlite;
        private bool _hideMouseOver;
        /// <summary>
        /// Asset name loaded with NSImage.ImageNamed for the icon until ButtonImageName is set.
        /// </summary>
        private string _buttonImageName = "new-20";
        /// <summary>
        /// Caption text shown until StringValue is assigned.
        /// </summary>
        private string _stringValue = "blah";

        public TopPanelButtonControl() : base() { Initialize(); }
        public TopPanelButtonControl(IntPtr handle) : base(handle) { Initialize(); }
        public TopPanelButtonControl(CGRect frameRect) : base(frameRect) { Initialize(); }

        public string ButtonImageName
        {
            get => _buttonImageName;
            set
            {
                _buttonImageName = value;
                // Every constructor runs Initialize, which creates _image, so it exists by the
                // time this setter can run.
                _image.Image = NSImage.ImageNamed(ButtonImageName);
            }
        }

        public string StringValue
        {
            get => _stringValue;
            set
            {
                _stringValue = value;

                if (_textField != null)
                {
                    _textField.StringValue = StringValue;
                }
            }
        }
        public bool HideHighlite
        {
            get => _hideHighlite;
            set
            {
                _hideHighlite = value;

                if (_highlite != null)
                {
                    _highlite.Hidden = value;
                }
            }
        }

        #region ICommandInitiated Members

        public event EventHandler OnCommandInitiated;

        #endregion

        /// <summary>
        /// A disabled control always stores true and hides the hover box, so hovering over it shows
        /// nothing and MouseUp cannot fire the command.
        /// </summary>
        public bool HideMouseOver
        {
            get => _hideMouseOver;
            set
            {
                if (Enabled)
                {
                    _hideMouseOver = value;

                    if (_mouseOver != null)
                        _mouseOver.Hidden = value;
                }
                else
                {
                    _hideMouseOver = true;

                    if (_mouseOver != null)
                        _mouseOver.Hidden = true;
                }
            }
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                // The null checks are needed because Initialize sets Enabled before the icon and
                // caption exist.
                base.Enabled = value;
                if (_image != null)
                    _image.Enabled = value;
                if (_textField != null)
                    _textField.Enabled = value;
            }
        }

        #region Mouse Events

        private NSTrackingArea _trackingArea { get; set; }
        /// <summary>
        /// AppKit calls this when the view's geometry changes; the old area is removed first, so
        /// only one area, covering the current Bounds, delivers enter, exit and move events.
        /// </summary>
        public override void UpdateTrackingAreas()
        {
            if (_trackingArea != null)
            {
                RemoveTrackingArea(_trackingArea);
            }
            _trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.ActiveAlways, this, null);
            AddTrackingArea(_trackingArea);
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            HideMouseOver = false;
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            HideMouseOver = true;
        }

        /// <summary>
        /// A click counts only if the pointer is still over the control (HideMouseOver is false),
        /// the control is enabled and the event has a subscriber; the base handler is not called.
        /// </summary>
        public override void MouseUp(NSEvent theEvent)
        {
            if (!HideMouseOver && OnCommandInitiated != null && Enabled)
                OnCommandInitiated(this, EventArgs.Empty);
        }

        #endregion

        #region UI Elements

        private NSImageView _image { get; set; }
        private NSTextField _textField { get; set; }
        private NSBox _highlite { get; set; }
        private NSBox _mouseOver { get; set; }

        #endregion

        #region Initialization

        /// <summary>
        /// The frame size is read only here, so later frame changes do not move the subviews. For a
        /// 60x60 frame: inset 20, icon at (20,28) sized 20x20, hover box at (0,8) sized 56x50,
        /// caption at (0,10) sized 60x17, and highlight at (10,1) sized 40x3.
        /// </summary>
        private void Initialize()
        {
            // Set before any subview exists, which is why the Enabled override checks for null.
            Enabled = true;
            //Dimension of the passed in rectangle
            float imageSize = 20;
            float frameHeight = (float)Frame.Height;
            float frameWidth = (float)Frame.Width;
            //Inset all the other pixels
            float frameWidthInset = (frameWidth - imageSize) / 2;
            float highLiteHeight = 17;
            float imageFromTop = 12;
            float textFieldHeight = 7;
            //All dimensions are in virtual pixels
            float verticalBottomOffset = 3f;
            float totalVerticalOffset = verticalBottomOffset + textFieldHeight;
            float mouseOverShim = 2;
            // The hover box is 2*mouseOverShim points narrower than the frame and starts
            // mouseOverShim below the caption's bottom edge.
            CGSize mouseOverSize = new CGSize(frameWidth - (2 * mouseOverShim), frameHeight - totalVerticalOffset);
            var mouseOverframe = new CGRect(new CGPoint(0, totalVerticalOffset-mouseOverShim), mouseOverSize);
            _mouseOver = new NSBox(mouseOverframe);
            _mouseOver.BoxType = NSBoxType.NSBoxCustom;
            _mouseOver.TitlePosition = NSTitlePosition.NoTitle;
            _mouseOver.FillColor = UIColors.UIDetailColor;
            _mouseOver.BorderColor = _mouseOver.FillColor;
            _mouseOver.Hidden = true;
            AddSubview(_mouseOver);

            CGSize imageSizeRect = new CGSize(imageSize, imageSize);
            // Puts the icon's top edge imageFromTop points below the frame's top, because AppKit's
            // y axis runs upward from the bottom.
            float imagePointHeight = frameHeight - imageFromTop - imageSize;
            var imageSizePoint = new CGPoint(frameWidthInset, imagePointHeight);
            var imageFrame = new CGRect(imageSizePoint, imageSizeRect);
            _image = new NSImageView(imageFrame);
            _image.Image = NSImage.ImageNamed(ButtonImageName);

            AddSubview(_image);

            CGSize textFieldSize = new CGSize(frameWidth, highLiteHeight);
            var textFieldFrame = new CGRect(new CGPoint(0, totalVerticalOffset), textFieldSize);
            _textField = new NSTextField(textFieldFrame);
            _textField.StringValue = StringValue;
            _textField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent);
            _textField.Alignment = NSTextAlignment.Center;
            // Long captions end in an ellipsis instead of wrapping onto a second line.
            _textField.LineBreakMode = NSLineBreakMode.TruncatingTail;
            AddSubview(_textField);

            // The bar is inset half as far as the icon, so on a 60-point frame the icon is 20 wide
            // and the bar is 40 wide.
            float highLiteWidthInset = frameWidthInset / 2;
            CGSize highLiteSizeRect = new CGSize(frameWidth - 2 * highLiteWidthInset, verticalBottomOffset);
            var highLiteFrame = new CGRect(new CGPoint(highLiteWidthInset, 1), highLiteSizeRect);
            _highlite = new NSBox(highLiteFrame);
            _highlite.BoxType = NSBoxType.NSBoxCustom;
            _highlite.TitlePosition = NSTitlePosition.NoTitle;
            _highlite.FillColor = UIColors.DYMOColor;
            _highlite.BorderColor = _highlite.FillColor;
            // The bar is visible unless HideHighlite was set; the default, false, shows it.
            _highlite.Hidden = HideHighlite;
            AddSubview(_highlite);
        }

        #endregion

        #region Helper Methods
        #region ICommandInitiatedWithEnabling
        /// <summary>
        /// Enable and Disable both go through the Enabled override, so the icon and caption change
        /// along with the control.
        /// </summary>
        public void Enable()
        {
            Enabled = true;
        }

        public void Disable()
        {
            Enabled = false;
        }
        #endregion
        #endregion
    }
}
