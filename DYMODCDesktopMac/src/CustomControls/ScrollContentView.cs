using System;

using AppKit;
using CoreGraphics;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{	
	[Register ("ScrollContentView")]
	public class ScrollContentView : NSView
    {
		public ScrollContentView (CGRect frame) : base (frame)
		{
            LocalInitialize ();
		}

		public ScrollContentView (NSCoder coder) : base (coder)
		{
            LocalInitialize ();
		}

		public ScrollContentView (IntPtr handle): base (handle)
		{
            LocalInitialize ();
		}

		void LocalInitialize ()
		{
            // Set off so the view is sized by explicit Auto Layout constraints rather than its
            // autoresizing mask.
            TranslatesAutoresizingMaskIntoConstraints = false;
		}

		/// <summary>
		/// Flipped so content lays out from the top down, as a scroll view's document view usually
		/// needs.
		/// </summary>
		public override bool IsFlipped {
			get {
				return true;
			}
		}
	}
}
