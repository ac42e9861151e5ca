// Part of the stand-in for AppKit.NSView of the macOS SDK: its frame in its superview and its bounds (its own
// coordinates, at the origin with the frame's size).
using CoreGraphics;

namespace AppKit
{
	public partial class NSView
	{
		public virtual CGRect Frame { get; set; }

		public virtual CGRect Bounds {
			get => new CGRect (CGPoint.Empty, Frame.Size);
			set => Frame = new CGRect (Frame.Location, value.Size);
		}
	}
}
