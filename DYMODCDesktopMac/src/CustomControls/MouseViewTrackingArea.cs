using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	/// <summary>
	/// A control that tracks the mouse over its bounds, so that it gets MouseEntered and MouseExited. The tracking
	/// area follows the bounds after a resize.
	/// </summary>
	public class MouseViewTrackingArea : NSControl
	{
		private NSTrackingArea _trackingArea;

		public MouseViewTrackingArea()
		{
		}

		public MouseViewTrackingArea(CGRect frameRect) : base(frameRect)
		{
		}

		public MouseViewTrackingArea(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public MouseViewTrackingArea(NSCoder coder) : base(coder)
		{
		}

		public override void UpdateTrackingAreas()
		{
			base.UpdateTrackingAreas();
			if (_trackingArea != null)
			{
				RemoveTrackingArea(_trackingArea);
			}
			_trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways, this, null);
			AddTrackingArea(_trackingArea);
		}
	}
}
