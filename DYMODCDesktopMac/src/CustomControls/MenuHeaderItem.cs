/*
 * A clickable text-only menu item built on the same pattern as the icon variant. The custom view
 * raises Clicked, and the item sends its Action to its Target with itself as sender, then ends
 * menu tracking so the menu closes.
 */
using System;

using AppKit;
using DYMO.DCDesktop.Mac.Styles;
using Foundation;


using CoreGraphics;
using ObjCRuntime;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	public class HeaderMenuItem : NSMenuItem, ISelectableMenuItem
	{
		public HeaderMenuItem(string header): base(header, "")
		{
			View = new HeaderMenuItemView(header, this);
			HeaderMenuItemView headerMenuItemView = (HeaderMenuItemView)View;
			headerMenuItemView.Clicked += MenuItem_Clicked;
		}

		public HeaderMenuItem(string header, CGRect frame) : base(header, "")
		{
			View = new HeaderMenuItemView(header, this, frame);
			HeaderMenuItemView headerMenuItemView = (HeaderMenuItemView)View;
			headerMenuItemView.Clicked += MenuItem_Clicked;
		}

		void MenuItem_Clicked(object sender, EventArgs e)
		{
			NSApplication.SharedApplication.SendAction(Action, Target, this);
			Menu.CancelTracking();
		}
	}

	public class HeaderMenuItemView : BaseSelectableMenuItemView
	{
		public HeaderMenuItemView(string header, HeaderMenuItem menuItem) : base(menuItem)
		{
			Header = header;
			LayoutControls();
		}

		public HeaderMenuItemView(string header, HeaderMenuItem menuItem, CGRect frame) : base(menuItem, frame)
		{
			Header = header;
			LayoutControls();
		}

		protected void LayoutControls()
		{
			// The label starts at x 15 because there is no icon to make room for; its y of 6 and
			// height of 18 match the icon item's label, so rows line up.
			CGRect lableRect = new CGRect(new CGPoint(15, 6), new CGSize(150, 18));
			NSTextField nsTextField = new NSTextField(lableRect);
			nsTextField.SetLabelStyle(NSTextFieldExtension.EStyles.Body, NotSelectedColor);
			nsTextField.StringValue = Header;
			AddSubview(nsTextField);
		}

		string Header { get; set; }
	}
}
