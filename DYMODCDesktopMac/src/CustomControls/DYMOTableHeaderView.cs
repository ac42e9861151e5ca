/*
 * A table header view that applies the Aqua appearance to itself in every constructor, so the
 * header keeps the light look whatever appearance its window inherits.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register("DYMOTableHeaderView")]
	public class DYMOTableHeaderView : NSTableHeaderView
	{
		public DYMOTableHeaderView()
		{
			Initialize();
		}

		public DYMOTableHeaderView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public DYMOTableHeaderView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public DYMOTableHeaderView(CGRect frameRect) : base(frameRect)
		{
			Initialize();
		}

		void Initialize()
		{
			this.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
		}
	}
}
