/*
 * A clip view that reports itself as flipped, so its origin is at the top-left and y grows
 * downward; a document view shorter than the clip area therefore sits at the top.
 */
using System;
using AppKit;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Foundation.Register("FlippedClipView")]
    public class FlippedClipView : NSClipView
    {
        public FlippedClipView() : base()
        {

        }

        public FlippedClipView(IntPtr handle) : base(handle)
        {

        }

        [Foundation.Export("initWithFrame:")]
        public FlippedClipView(CGRect frameRect) : base(frameRect)
        {

        }

        public override bool IsFlipped
        {
            get
            {
                return true;
            }
        }
    }
}
