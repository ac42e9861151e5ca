/*
 * Keeps a document view that is smaller than the visible area centred horizontally, and pins it
 * vertically, by adjusting the scroll bounds AppKit proposes.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register("CenteringClipView")]
	public class CenteringClipView : NSClipView
	{
		public CenteringClipView()
		{
		}

		public CenteringClipView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithFrame:")]
		public CenteringClipView(CGRect frameRect) : base(frameRect)
		{
		}

		public override CGRect ConstrainBoundsRect(CGRect proposedBounds)
		{
			CGRect newBounds = base.ConstrainBoundsRect(proposedBounds);

			if (DocumentView != null)
			{
				CGRect rect = DocumentView.Frame;

				// A narrower document gets a negative X of half the gap: with a visible width of
				// 500 and a document width of 300, X becomes floor(200 / -2) = -100.
				if (rect.Width < proposedBounds.Width)
					newBounds.X = Convert.ToSingle(Math.Floor((proposedBounds.Width - rect.Width) / -2));

				if (rect.Height < proposedBounds.Height)
					newBounds.Y = rect.Height - proposedBounds.Height;
			}

			return newBounds;
		}
	}
}
