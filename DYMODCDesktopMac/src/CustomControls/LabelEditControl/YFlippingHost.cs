using AppKit;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	/// <summary>
	/// A plain host view with a flipped coordinate system: its subviews' origins count from the top, so a box
	/// holding it keeps them in place when it lays out.
	/// </summary>
	public class YFlippingHost : NSView
	{
		public YFlippingHost(CGRect frameRect) : base(frameRect)
		{
		}

		public override bool IsFlipped => true;
	}
}
