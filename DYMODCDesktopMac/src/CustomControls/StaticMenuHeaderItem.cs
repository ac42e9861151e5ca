/*
 * A menu header that only displays text. The item has no click handling, and its view is a
 * borderless box filled with the main UI color that holds a headline-styled label.
 */
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Styles;
using Foundation;
using ObjCRuntime;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	public class StaticMenuHeaderItem : NSMenuItem
	{
		public StaticMenuHeaderItem(string header): base(header, "")
		{
			View = new StaticMenuHeaderItemView(header);
		}
	}

	public class StaticMenuHeaderItemView : NSBox
	{
		public StaticMenuHeaderItemView(string header)
		{
			// Without a given frame the header is 200 by 30 points, the same default size as the
			// divider.
			Frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint(0, 0), new CoreGraphics.CGSize(200, 30));
			Header = header;
			Initialize();
		}

		public StaticMenuHeaderItemView(string header, CoreGraphics.CGRect frame)
		{
			Frame = frame;
			Header = header;
			Initialize();
		}

		void Initialize()
		{
			BoxType = NSBoxType.Custom;
			BorderType = NSBorderType.NoBorder;
			TitlePosition = NSTitlePosition.NoTitle;
			FillColor = NotSelectedColor;
			ContentViewMargins = new CoreGraphics.CGSize(0, 0);


			LayoutControls();
		}


		void LayoutControls()
		{
			// The label sits at the same x 15 and y 6 as the clickable text items, so the columns
			// line up.
			CGRect lableRect = new CGRect(new CGPoint(15, 6), new CGSize(150, 18));
			NSTextField nsTextField = new NSTextField(lableRect);
			nsTextField.StringValue = Header;
			nsTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, NotSelectedColor);
			AddSubview(nsTextField);
		}

		NSColor NotSelectedColor => UIColors.UIMain;

		string Header { get; set; }
	}
}
