/*
 * Contract for controls that redo their layout for a new frame.
 */
using CoreGraphics;


namespace DYMO.DCDesktop.Mac.CustomControls
{
    public interface ISupportsResize
    {
        void DoResizeWork(CGRect frameRect);
    }
}
