/*
 * Hosts a supplied view in a borderless, untitled box, raises Clicked on single mouse-downs, and
 * on every redraw hands its frame to the content view's first subview when that subview implements
 * ISupportsResize.
 */
using System;
using AppKit;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	public class ButtonBox : NSBox
	{
		public ButtonBox(CGRect frame, NSView buttonView)
		{			
			this.Frame = frame;
			ContentViewMargins = new CGSize(0, 0);
			BoxType = NSBoxType.NSBoxCustom;
			BorderType = NSBorderType.NoBorder;
			TitlePosition = NSTitlePosition.NoTitle;

			// The hosted view starts at the box origin and fills its full size.
			buttonView.Frame = new CGRect(0, 0, frame.Width, frame.Height);
			AddSubview(buttonView);
		}

		public event EventHandler Clicked;

		public override void UpdateTrackingAreas()
		{
			// Removing the previous area keeps repeated updates from stacking tracking areas.
			if (this._trackingArea != null)
			{
				RemoveTrackingArea(_trackingArea);
			}
			this._trackingArea = new NSTrackingArea(this.Bounds, NSTrackingAreaOptions.ActiveAlways|NSTrackingAreaOptions.ActiveInKeyWindow|NSTrackingAreaOptions.MouseEnteredAndExited|NSTrackingAreaOptions.MouseMoved, this, null);
			AddTrackingArea(_trackingArea);
		}

		NSTrackingArea _trackingArea { get; set; }

		public override void MouseDown(NSEvent theEvent)
		{
			// A double click's second mouse-down has ClickCount 2, so it raises no further event.
			if (theEvent.ClickCount == 1)
			{
				if (this.Clicked != null)
				{
					this.Clicked(this, EventArgs.Empty);
				}
			}
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			var resizable = ContentView.Subviews[0] as ISupportsResize;
			if (resizable != null)
			{
				resizable.DoResizeWork(this.Frame);
			}

		}
	}
}
