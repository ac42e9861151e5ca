using System;
using System.Linq;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    /// <summary>
    /// Layer-backed view that draws a half-circle arc with a gradient and spins it through a layer
    /// animation.
    /// </summary>
    [Register("DYMOSpinner")]
    public class DYMOSpinner : NSView
    {
        private bool _started = false;

        public float Radius { get; set; }
        public float Speed { get; set; }
        public float AngleStart { get; set; }
        public float AngleEnd { get; set; }
        public CGPoint AnchorPoint { get; set; }
        public NSColor[] ColorGradientArray { get; set; }

        public DYMOSpinner(CGRect frame) : base(frame)
        {
            LocalInitialize();
        }

        public DYMOSpinner(NSCoder coder) : base(coder)
        {
            LocalInitialize();
        }

        public DYMOSpinner(IntPtr handle) : base(handle)
        {
            LocalInitialize();
        }

        void LocalInitialize()
        {
            WantsLayer = true;
            Radius = 20.0f;
            Speed = 0.3f;
            AngleStart = 0.0f;
            // AngleStart and AngleEnd are not used by drawing; DrawRect always draws 0–180
            // degrees.
            AngleEnd = 270.0f;
            AnchorPoint = new CGPoint(0.5, 0.5);
            ColorGradientArray = new[] { UIColors.DYMOColor, UIColors.UIMain };
        }

        /// <summary>
        /// Idempotent: the animation is added only once. There is no stop method, so after the
        /// first call the view spins until it is removed.
        /// </summary>
        public void StartAnimation()
        {
            if (!_started)
            {
                // Rotation happens around the layer's anchor point; the default (0.5, 0.5) makes
                // it spin about its centre.
                this.SetAnchorPoint(AnchorPoint);
                var animationArc = new CABasicAnimation
                {
                    KeyPath = "transform.rotation",
                    From = NSObject.FromObject(0.0f),
                    To = NSObject.FromObject(-2.0f * Math.PI),
                    RepeatCount = float.PositiveInfinity,
                    Speed = Speed
                };
                Layer.AddAnimation(animationArc, "rotation");
                _started = true;
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            var arc = new NSBezierPath();
            arc.AppendPathWithArc(new CGPoint(Bounds.Width / 2, Bounds.Height / 2), Radius, 0, 180, true);

            var gradient = new CGGradient(null, ColorGradientArray.Select(s => s.CGColor).ToArray(), null);

            var currentContext = NSGraphicsContext.CurrentContext;
            currentContext.CGContext.SetLineWidth(6);
            currentContext.CGContext.SaveState();
            currentContext.CGContext.AddPath(BezierPathToCGPath(arc));
            // The arc is turned into the outline of a 6-point stroke and used as a clip, so the
            // gradient fills only the stroke; Save/Restore drops the clip afterwards.
            currentContext.CGContext.ReplacePathWithStrokedPath();
            currentContext.CGContext.Clip();
            currentContext.CGContext.DrawLinearGradient(gradient, new CGPoint(0, 0), new CGPoint(Frame.Width, 0), 0);
            currentContext.CGContext.RestoreState();
        }

        /// <summary>
        /// Copies NSBezierPath elements into a CGPath, since CoreGraphics cannot take the AppKit
        /// path directly.
        /// </summary>
        public CGPath BezierPathToCGPath(NSBezierPath nsPath)
        {
            var path = new CGPath();
            CGPoint[] points = null;

            for (nint i = 0; i < nsPath.ElementCount; i++)
            {
                switch (nsPath.ElementAt(i, out points))
                {
                    case NSBezierPathElement.MoveTo:
                        path.MoveToPoint(points[0]);
                        break;
                    case NSBezierPathElement.LineTo:
                        path.AddLineToPoint(points[0]);
                        break;
                    case NSBezierPathElement.CurveTo:
                        path.AddCurveToPoint(points[0], points[1], points[2]);
                        break;
                    case NSBezierPathElement.ClosePath:
                        path.CloseSubpath();
                        break;
                }
            }
            return path;
        }
    }

}
