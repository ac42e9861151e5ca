/*
 * Provides a borderless, layer-backed NSButton with three visual styles, a centred text label and
 * a 14-point image, and it reports clicks through OnCommandInitiated for command binding.
 * Initialize replaces the cell, builds the label and image subviews, and then applies
 * UpdateButtonStyle. Setting Enabled or Style runs that method again, and it derives border,
 * background and text colours from the current style and enabled state. While the button is
 * enabled, the mouse handlers tint it on hover and press. The left-mouse-up action shows a pressed
 * colour and raises OnCommandInitiated. Setting Text or ButtonImage re-runs SetFrameSize, which
 * centres the label and places the image beside it or in the middle.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Register("DYMOButton")]
    public class DYMOButton : NSButton, ICommandInitiatedWithEnabling
    {
        /// <summary>
        /// Every switch in this class handles exactly these three members and throws
        /// ArgumentException for any other value, such as an out-of-range integer cast to the enum.
        /// </summary>
        public enum EDYMOButtonStyle
        {
            Primary,
            Secondary,
            Transparent
        }

        /// <summary>
        /// Binding code that sees the control only as ICommandInitiatedWithEnabling sets enabling
        /// through here. It goes on to the Enabled override below.
        /// </summary>
        bool ICommandInitiatedWithEnabling.Enabled
        {
            get { return Enabled; }
            set
            {
                Enabled = value;
                UpdateButtonStyle();
            }
        }

        /// <summary>
        /// Overridden so that each change of enabling also re-runs UpdateButtonStyle, which
        /// switches between the enabled and disabled colours.
        /// </summary>
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                UpdateButtonStyle();
            }
        }

        /// <summary>
        /// The label and icon are separate subviews drawn over the button. Their frames are set in
        /// SetFrameSize.
        /// </summary>
        private NSTextField _textField;
        private NSImageView _imageView;
        /// <summary>
        /// Starts as Primary, the first enum member. Initialize applies that look directly, because
        /// the Style setter below only restyles on a real change.
        /// </summary>
        private EDYMOButtonStyle _style;
        private string _text;

        public event EventHandler OnCommandInitiated;

        public EDYMOButtonStyle Style
        {
            get => _style;
            set {
                if (value != _style)
                {
                    _style = value;
                    UpdateButtonStyle();
                }
            }
        }
        /// <summary>
        /// A null or empty value hides the label but leaves its previous string in place. Calling
        /// SetFrameSize with the unchanged size re-runs the layout for the new text width.
        /// </summary>
        public string Text
        {
            get => _text;
            set
            {
                _text = value;

                if (!string.IsNullOrEmpty(value))
                {
                    _textField.StringValue = value;
                    _textField.Hidden = false;
                }
                else
                {
                    _textField.Hidden = true;
                }

                SetFrameSize(Frame.Size);

                // Force intrinsic content size update
                InvalidateIntrinsicContentSize();
            }
        }

        /// <summary>
        /// Setting an image also re-runs the layout, so the icon's position follows the current
        /// text.
        /// </summary>
        public NSImage ButtonImage
        {
            get => _imageView.Image;
            set
            {
                _imageView.Image = value;
                SetFrameSize(Frame.Size);
            }
        }

        #region Constructors

        public DYMOButton() : base()
        {
            Initialize();
        }

        public DYMOButton(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithFrame:")]
        public DYMOButton(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        /// <summary>
        /// Shared by every constructor. WantsLayer must be set before UpdateButtonStyle runs,
        /// because that method writes Layer border and corner values.
        /// </summary>
        private void Initialize()
        {
            WantsLayer = true;

            // A fresh plain NSButtonCell is used, and all background colours in this class are set
            // through Cell.BackgroundColor.
            Cell = new NSButtonCell();

            Bordered = false;
            ImagePosition = NSCellImagePosition.ImageLeading;
            // The action is requested on left mouse-up only, so the Activated handler runs once
            // per click.
            SendActionOn(NSEventType.LeftMouseUp);

            // The area covers the bounds as they are at construction time. ActiveAlways delivers
            // enter and exit events even when the window is not key.
            var trackingArea =
                new NSTrackingArea(Bounds,
                    (NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways),
                    this, null);
            AddTrackingArea(trackingArea);
            Activated += DYMOButton_Activated;

            // The label is first sized to the construction frame. SetFrameSize later gives it its
            // real position.
            _textField = new NSTextField(new CGRect(0, 0, Frame.Width, Frame.Height))
            {
                Bezeled = false,
                DrawsBackground = false,
                Editable = false,
                Selectable = false
            };
            _textField.Cell = new VerticallyCenteredTextFieldCell();
            _textField.Cell.Alignment = NSTextAlignment.Center;
            _textField.Hidden = true;
            _textField.SetStyle(NSTextFieldExtension.EStyles.Body);
            AddSubview(_textField);

            _imageView = new NSImageView();
            AddSubview(_imageView);

            // Empties the button's own title, so only the _textField label shows text.
            Title = "";
            UpdateButtonStyle();
        }

        /// <summary>
        /// The width is the label's natural width plus 20 points of padding, and the height follows
        /// the current frame. For example, a 60-point label gives 80.
        /// </summary>
        public override CGSize IntrinsicContentSize
        {
            get
            {
                return new CGSize(_textField.IntrinsicContentSize.Width + 20,
                    Frame.Height);
            }
        }

        /// <summary>
        /// Centres a field as wide as IntrinsicContentSize. For example, a 100-point frame with a
        /// 60-point label gives a field at x=10 with width 80. With text, the 14-point image starts
        /// 5 points left of the field, spanning x=5 to 19. Without text, the image is centred in
        /// the frame.
        /// </summary>
        public override void SetFrameSize(CGSize newSize)
        {
            base.SetFrameSize(newSize);

            // layout the text
            _textField.Frame = new CGRect(Frame.Width / 2 - IntrinsicContentSize.Width / 2,
                0, IntrinsicContentSize.Width,
                Frame.Height);
            
            // layout the image
            if (string.IsNullOrEmpty(Text))
            {
                _imageView.Frame = new CGRect(Frame.Width / 2 - 7, Frame.Height / 2 - 7, 14, 14);
            }
            else
            {
                _imageView.Frame = new CGRect(_textField.Frame.Left - 5, Frame.Height / 2 - 7, 14, 14);             
            }
        }
        #endregion

        #region Mouse Events
        /// <summary>
        /// Hover tint, applied only while enabled. Primary gets an Ocean background, Secondary gets
        /// a Disabled-coloured border, and Transparent gets a UIDetailColor background.
        /// </summary>
        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);

            if (Enabled)
            {
                switch (Style)
                {
                    case EDYMOButtonStyle.Primary:
                        Cell.BackgroundColor = UIColors.Ocean;
                        break;
                    case EDYMOButtonStyle.Secondary:
                        Layer.BorderColor = UIColors.Disabled.CGColor;
                        break;
                    case EDYMOButtonStyle.Transparent:
                        Cell.BackgroundColor = UIColors.UIDetailColor;
                        break;
                    default:
                        throw new ArgumentException(string.Format("Unknown EButtonStyle {0}", Style));
                }
            }
        }

        /// <summary>
        /// Restores the resting colours that UpdateButtonStyle gives an enabled button of each
        /// style.
        /// </summary>
        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);

            if (Enabled)
            {
                switch (Style)
                {
                    case EDYMOButtonStyle.Primary:
                        Cell.BackgroundColor = UIColors.DYMOColor;
                        break;
                    case EDYMOButtonStyle.Secondary:
                        Layer.BorderColor = UIColors.BorderBrush.CGColor;
                        break;
                    case EDYMOButtonStyle.Transparent:
                        Cell.BackgroundColor = UIColors.UIMain;
                        break;
                    default:
                        throw new ArgumentException(string.Format("Unknown EButtonStyle {0}", Style));
                }
            }
        }

        /// <summary>
        /// AppKit's control mouse-down tracking runs until the button is released, so these colours
        /// are set after that tracking returns. They are the resting background colours of each
        /// style.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            if (Enabled)
            {
                switch (Style)
                {
                    case EDYMOButtonStyle.Primary:
                        Cell.BackgroundColor = UIColors.DYMOColor;
                        break;
                    case EDYMOButtonStyle.Secondary:
                        Cell.BackgroundColor = UIColors.UIDetailColor;
                        break;
                    case EDYMOButtonStyle.Transparent:
                        Cell.BackgroundColor = UIColors.UIMain;
                        break;
                    default:
                        throw new ArgumentException(string.Format("Unknown EButtonStyle {0}", Style));
                }
            }
        }
        #endregion

        /// <summary>
        /// Every call resets border width 1 and corner radius 3. For Primary, the enabled state
        /// changes the border and background. For Secondary and Transparent, it changes only the
        /// text colour.
        /// </summary>
        private void UpdateButtonStyle()
        {
            Layer.BorderWidth = 1.0f;
            Layer.CornerRadius = 3.0f;

            switch (Style)
            {
                case EDYMOButtonStyle.Primary:
                    Layer.BorderColor = (Enabled ? UIColors.DYMOColor.CGColor : UIColors.Disabled.CGColor);
                    Cell.BackgroundColor = (Enabled ? UIColors.DYMOColor : UIColors.Disabled);
                    _textField.TextColor = UIColors.UIMain;
                    break;
                case EDYMOButtonStyle.Secondary:
                    Layer.BorderColor = UIColors.BorderBrush.CGColor;
                    Cell.BackgroundColor = UIColors.UIDetailColor;
                    _textField.TextColor = (Enabled ? UIColors.TextColor : UIColors.Disabled);
                    break;
                case EDYMOButtonStyle.Transparent:
                    Layer.BorderColor = UIColors.UIMain.CGColor;
                    Cell.BackgroundColor = UIColors.UIMain;
                    _textField.TextColor = (Enabled ? UIColors.TextColor : UIColors.Disabled);
                    break;
                default:
                    throw new ArgumentException(string.Format("Unknown EButtonStyle {0}", Style));
            }
        }

        /// <summary>
        /// Runs once per left mouse-up, as set up in Initialize. A disabled button shows no pressed
        /// colour and raises nothing.
        /// </summary>
        private void DYMOButton_Activated(object sender, EventArgs e)
        {
            if (Enabled)
            {
                switch (Style)
                {
                    case EDYMOButtonStyle.Primary:
                        Cell.BackgroundColor = UIColors.PrimaryButtonDepressed;
                        break;
                    case EDYMOButtonStyle.Secondary:
                        Cell.BackgroundColor = UIColors.Disabled;
                        break;
                    case EDYMOButtonStyle.Transparent:
                        Cell.BackgroundColor = UIColors.Disabled;
                        break;
                    default:
                        throw new ArgumentException(string.Format("Unknown EButtonStyle {0}", Style));
                }

                // Subscribers receive this button as sender and a new EventArgs on each click.
                OnCommandInitiated?.Invoke(this, new EventArgs());
            }
        }
    }
}
