// Part of the stand-in for AppKit.NSView of the macOS SDK: its frame in its superview and its bounds (its own
// coordinates, at the origin with the frame's size).
using CoreGraphics;

namespace AppKit
{
	public partial class NSView
	{
		CGRect _frame;

		/// <summary>Setting the frame sets its size through SetFrameSize, as the host does, and posts
		/// NSViewFrameDidChangeNotification when it changed.</summary>
		public virtual CGRect Frame {
			get => _frame;
			set {
				var old = _frame;
				_frame.Location = value.Location;
				if (value.Size != old.Size)
					SetFrameSize (value.Size);
				if (_frame != old)
					Foundation.NSNotificationCenter.DefaultCenter.PostNotificationName ("NSViewFrameDidChangeNotification", this);
			}
		}

		public virtual CGRect Bounds {
			get => new CGRect (CGPoint.Empty, Frame.Size);
			set => Frame = new CGRect (Frame.Location, value.Size);
		}
	}
}
