/*
 * A non-interactive menu item whose view is a filled box with a thin horizontal divider strip
 * drawn across it.
 */
using AppKit;
using DYMO.Application.Mac.Styles;

using Foundation;


using CoreGraphics;
using ObjCRuntime;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	public class MenuDividerItem : NSMenuItem
	{
		public MenuDividerItem(): base("", "")
		{
			View = new MenuDividerItemView();
		}

		public MenuDividerItem(CGRect frame): base("", "")
		{
			View = new MenuDividerItemView(frame);
		}
	}

	public class MenuDividerItemView : NSBox
	{
		public MenuDividerItemView()
		{
			// The default size is 200 by 30 points when no frame is given.
			FrameRect = new CGRect(new CGPoint(0, 0), new CGSize(200, 30));
			Initialize();
		}

		public MenuDividerItemView(CGRect frame)
		{
			FrameRect = frame;
			Initialize();
		}

		void Initialize()
		{
			// Frame is applied here so that LayoutControls, called next, reads the final width.
			Frame = FrameRect;
			BoxType = NSBoxType.Custom;
			BorderType = NSBorderType.NoBorder;
			TitlePosition = NSTitlePosition.NoTitle;
			FillColor = NotSelectedColor;
			ContentViewMargins = new CGSize(0, 0);

			LayoutControls();
		}


		void LayoutControls()
		{
			// A 2-point strip at y 14 spans the full width; in the default 30-point height it
			// covers 14 to 16, the middle of the box.
			CGRect rect = new CGRect(new CGPoint(0, 14), new CGSize(Frame.Width, 2));
			NSBox box = new NSBox(rect);
			box.FillColor = DividerColor;
			box.BorderColor = DividerColor;
			box.BoxType = NSBoxType.Custom;
			box.TitlePosition = NSTitlePosition.NoTitle;

			AddSubview(box);
		}

		NSColor NotSelectedColor => UIColors.UIMain;

		NSColor DividerColor => UIColors.BorderBrush;

		CGRect FrameRect { get; set; }
	}
}
