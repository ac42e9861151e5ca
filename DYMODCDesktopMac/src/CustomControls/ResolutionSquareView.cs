using System;
using CoreGraphics;
using Foundation;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.NLog;
using DYMO.Application.Mac.Styles;
using DYMO.Common.Interfaces;
using AppKit;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    /// <summary>
    /// Preview square: a translucent fill with a 2-point border, divided into a 4×4 grid by 1-point
    /// lines at quarters of the width and height.
    /// </summary>
    [Register("ResolutionSquareView")]
    public class ResolutionSquareView : NSView
    {
        public ResolutionSquareView()
        {

        }
        public ResolutionSquareView(IntPtr handle) : base(handle)
        {

        }
        [Export("initWithFrame:")]
        public ResolutionSquareView(CoreGraphics.CGRect frameRect) : base(frameRect)
        {
            
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);


            using (var iconContext = NSGraphicsContext.CurrentContext.CGContext)
            {
                iconContext.SetStrokeColor(UIColors.Ocean.CGColor);
                // Inset by 1 point so the 2-point stroke, centred on the path, stays fully inside
                // the bounds.
                iconContext.StrokeRectWithWidth(new CGRect(1, 1, Bounds.Width - 2, Bounds.Height - 2), 2);
                iconContext.SetFillColor(NSColor.FromCalibratedRgba(0, 0.488f, 0.597f, 0.2f).CGColor);
                iconContext.FillRect(Bounds);
                // line segmentation
                iconContext.SetFillColor(UIColors.DYMOColor.CGColor);
                iconContext.FillRect(new CGRect(0, Bounds.Height * 0.25, Bounds.Width, 1));
                iconContext.FillRect(new CGRect(0, Bounds.Height * 0.5, Bounds.Width, 1));
                iconContext.FillRect(new CGRect(0, Bounds.Height * 0.75, Bounds.Width, 1));

                iconContext.FillRect(new CGRect(Bounds.Width * 0.25, 0, 1, Bounds.Height));
                iconContext.FillRect(new CGRect(Bounds.Width * 0.5, 0, 1, Bounds.Height));
                iconContext.FillRect(new CGRect(Bounds.Width * 0.75, 0, 1, Bounds.Height));
            }
        }
    }
}
