/*
 * Provides a layer-backed on/off switch drawn entirely in DrawRect: a filled rounded pill, a
 * 2-point border, and a round knob. Its colours depend on Checked and Enabled, and the knob sits
 * at the left when off and at the right when on. A mouse-up on an enabled switch flips Checked,
 * which requests a redraw. It then raises OnCommandInitiated, then OnValueChanged, then the
 * control's target-action if an Action is set. While the pointer is over an enabled switch, the
 * cursor becomes a pointing hand.
 */
using System;
using System.Drawing;
using AppKit;
using Foundation;
using CoreGraphics;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Register("ToggleSwitch")]
    public class ToggleSwitch : NSControl, ICommandInitiated, IPropertyChangedNotification
    {
        /// <summary>
        /// Used both as the line width and as the amount the border rectangle is shrunk, so the
        /// stroke stays inside the bounds.
        /// </summary>
        private const float STROKE_WIDTH = 2f;
        private bool _checked;
        /// <summary>
        /// Setting Checked from code only redraws. Events are raised only by the mouse path through
        /// ToggleChecked.
        /// </summary>
        public bool Checked
        {
            get => _checked;
            set {
                if (value != _checked) {
                    _checked = value;
                    NeedsDisplay = true;
                }
            }
        }

        public ToggleSwitch() : base()
        {
            Initialize();
        }

        public ToggleSwitch(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithFrame:")]
        public ToggleSwitch(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        private void Initialize()
        {
            Enabled = true;

            WantsLayer = true;
            // The layer redraws through DrawRect only when NeedsDisplay is set, which the Checked
            // setter does.
            LayerContentsRedrawPolicy = NSViewLayerContentsRedrawPolicy.OnSetNeedsDisplay;

            // The area covers the bounds as they are at construction time. ActiveAlways keeps the
            // cursor changes working outside the key window.
            var trackingArea =
                new NSTrackingArea(Bounds,
                    (NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.ActiveAlways),
                    this, null);
            AddTrackingArea(trackingArea);
        }

        /// <summary>
        /// All shapes are sized from dirtyRect.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            using (var context = NSGraphicsContext.CurrentContext.CGContext)
            {
                var background = new NSBezierPath();
                // This colour fills the pill: AddButtonBlue when on, UIMain when off, and
                // UIDetailColor whenever the switch is disabled, whatever its state.
                var borderColor = (Checked ? UIColors.AddButtonBlue.CGColor : UIColors.UIMain.CGColor); 
                borderColor = (Enabled ? borderColor :  UIColors.UIDetailColor.CGColor);
                // A radius of half the height makes both ends semicircles.
                var cornerRadius = dirtyRect.Height / 2;
                background.AppendPathWithRoundedRect(dirtyRect, cornerRadius, cornerRadius);

                context.SetFillColor(borderColor);
                background.Fill();

                var border = new NSBezierPath();
                // The border rectangle is inset 1 point on each side, with radius (height−2)/2.
                // For example, a 40×20 rectangle gives a border at (1,1,38,18) with radius 9.
                var radius = (dirtyRect.Height - STROKE_WIDTH) / 2;
                var stroke = (Checked ? UIColors.AddButtonBlue.CGColor : UIColors.BorderBrush.CGColor);
                stroke = (Enabled ? stroke : UIColors.BorderBrush.CGColor);
                var inset = 1f;
                var borderRect =
                    new CGRect(dirtyRect.X + inset, dirtyRect.Y + inset, dirtyRect.Width - STROKE_WIDTH, dirtyRect.Height - STROKE_WIDTH);
                border.AppendPathWithRoundedRect(borderRect, radius, radius);
                border.LineWidth = (nfloat)STROKE_WIDTH;

                context.SetStrokeColor(stroke);
                border.Stroke();

                // This radius is used as the knob's diameter. In a 40×20 rectangle the knob is 10
                // wide: at (5,5) when off, centred on the left end, and at (25,5) when on, centred
                // on the right end.
                var circleRadius = dirtyRect.Height / 2;
                var circleandbbg = (Checked ? UIColors.UIMain.CGColor : UIColors.Icon.CGColor);
                circleandbbg = (Enabled ? circleandbbg : UIColors.Disabled.CGColor);

                var ellipseRect = new CGRect();
                if (Checked)
                {
                    ellipseRect =
                        new CGRect(dirtyRect.Width - cornerRadius - circleRadius/2, dirtyRect.Height/2 - circleRadius/2,
                            circleRadius, circleRadius);
                }
                else
                {
                    ellipseRect =
                        new CGRect(dirtyRect.X + cornerRadius - circleRadius/2, dirtyRect.Height/2 - circleRadius/2,
                            circleRadius, circleRadius);
                }

                context.SetFillColor(circleandbbg);
                context.FillEllipseInRect(ellipseRect);
            }            
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            if (Enabled)
            {
                NSCursor.PointingHandCursor.Set();
            }
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            if (Enabled)
            {
                NSCursor.ArrowCursor.Set();
            }
        }

        /// <summary>
        /// A disabled switch ignores the click.
        /// </summary>
        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);

            if (!Enabled) return;
                    
            ToggleChecked();
        }

        private void ToggleChecked()
        {
            Checked = !Checked;

            RaiseEvents();
        }

        /// <summary>
        /// Checked has already flipped when these run, so handlers read the new state. A null
        /// Target sends the action up the responder chain.
        /// </summary>
        private void RaiseEvents()
        {
            RaiseCommandInitiated();
            RaiseValueChanged();

            if (Action != null)
            {
                NSApplication.SharedApplication.SendAction(Action, Target, this);
            }
        }

        public event EventHandler OnCommandInitiated;

        void RaiseCommandInitiated()
        {
            var handler = OnCommandInitiated;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnValueChanged;

        void RaiseValueChanged()
        {
            var handler = OnValueChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
