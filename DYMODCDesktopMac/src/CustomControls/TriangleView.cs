/*
 * Draws a filled triangle in the panel colour, pointing in one of four directions, and serves as
 * the pop-over arrow. Its points come from the view's own frame size, so they are in local
 * coordinates starting at zero. The None orientation draws nothing.
 */
using System.Collections.Generic;

using AppKit;
using CoreGraphics;

using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    public class TriangleView : NSControl
    {
        public EArrowOrientation ArrowOrientation { get; set; }

        public TriangleView(CGRect rec, EArrowOrientation orientation)
            :base(rec)
        {
            ArrowOrientation = orientation;
            // Horizontal arrows swap width and height, so the 15 by 11 rectangle used for a
            // vertical arrow becomes 11 wide and 15 tall when pointing sideways.
            if (orientation == EArrowOrientation.HorizontalLeft || orientation == EArrowOrientation.HorizontalRight)
            {
                SetFrameSize(new CGSize(rec.Height, rec.Width));
            }
        }


        public override void DrawRect(CGRect dirtyRect)
        {

            // GetPoints returns null for None, so that orientation has to skip the path entirely.
            if (ArrowOrientation != EArrowOrientation.None) 
            {
                List<CGPoint> list = GetPoints();

                NSBezierPath transformPath = new NSBezierPath();
                transformPath.MoveTo(list[0]);
                transformPath.LineTo(list[1]);
                transformPath.LineTo(list[2]);
                transformPath.ClosePath();

                UIColors.UIMain.Set();
                transformPath.Fill();
            }
            base.DrawRect(dirtyRect);
        }

        private List<CGPoint> GetPoints()
        {
            List<CGPoint> points = null;

            switch (ArrowOrientation)
            {
                // VerticalUp puts the base along y = 0 and the apex at the top; for a 15 by 11
                // view the points are (0,0), (7.5,11) and (15,0). VerticalDown mirrors this, and
                // the horizontal cases put the apex at the middle of the left or right edge.
                case EArrowOrientation.VerticalUp:
                    points = new List<CGPoint>{ 
                        new CGPoint(0,0), 
                        new CGPoint(Frame.Width/2, Frame.Height), 
                        new CGPoint(Frame.Width, 0) };
                    break;
                case EArrowOrientation.VerticalDown:
                    points = new List<CGPoint>{ 
                        new CGPoint(0,Frame.Height), 
                        new CGPoint(Frame.Width/2, 0), 
                        new CGPoint(Frame.Width, Frame.Height) };
                    break;
                case EArrowOrientation.HorizontalLeft:
                    points = new List<CGPoint>{ 
                        new CGPoint(Frame.Width, 0),
                        new CGPoint(0, Frame.Height /2), 
                        new CGPoint(Frame.Width, Frame.Height) };
                    break;
                case EArrowOrientation.HorizontalRight:
                    points = new List<CGPoint>{ 
                        new CGPoint(0,0), 
                        new CGPoint(Frame.Width, Frame.Height /2), 
                        new CGPoint(0, Frame.Height) };
                    break;           
            }

            return points;
        }
    }
}
