/*
 * A window that reports it can become key even when created borderless, so the pop-over can take
 * focus and notice when it loses it.
 */
using AppKit;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    public class PopOverWindow : NSWindow
    {
        public PopOverWindow(CGRect frame, NSWindowStyle style, NSBackingStore backStore, bool defer)
            : base(frame, style, backStore, defer)
        {
            
        }

        public override bool CanBecomeKeyWindow
        {
            get
            {
                 return true;
            }
        }
    }
}
