/*
 * A clickable menu item that shows an icon beside a text label through a custom view. The view
 * raises Clicked, and the item answers by sending its own Action to its Target through the shared
 * application. It then closes the menu with CancelTracking, so a choice both runs the handler and
 * dismisses the pop-up.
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
	public class IconHeaderMenuItem : NSMenuItem, ISelectableMenuItem
	{
		public IconHeaderMenuItem(string iconName, string header) : base(header, "")
		{
			View = new IconHeaderMenuItemView(iconName, header, this);
			IconHeaderMenuItemView iconHeaderMenuItemView = (IconHeaderMenuItemView)View;
			iconHeaderMenuItemView.Clicked += MenuItem_Clicked;
		}

		public IconHeaderMenuItem(string iconName, string header, CGRect frame) : base(header, "")
		{
			View = new IconHeaderMenuItemView(iconName, header, this, frame);
			IconHeaderMenuItemView iconHeaderMenuItemView = (IconHeaderMenuItemView)View;
			iconHeaderMenuItemView.Clicked += MenuItem_Clicked;
		}

		/// <summary>
		/// Action and Target are whatever the owner assigned to this item, and the item itself is
		/// passed as the sender.
		/// </summary>
		void MenuItem_Clicked(object sender, EventArgs e)
		{
			NSApplication.SharedApplication.SendAction(Action, Target, this);
			Menu.CancelTracking();
		}
	}

	public class IconHeaderMenuItemView : BaseSelectableMenuItemView
	{
		public IconHeaderMenuItemView(string iconName, string header, IconHeaderMenuItem menuItem) : base(menuItem)
		{
			IconName = iconName;
			Header = header;
			LayoutControls();
		}

		public IconHeaderMenuItemView(string iconName, string header, IconHeaderMenuItem menuItem, CGRect frame) : base(menuItem, frame)
		{
			IconName = iconName;
			Header = header;
			LayoutControls();
		}

		protected void LayoutControls()
		{
			// The label starts at x 40, to the right of the 14-point icon placed at x 15, which
			// spans 15 to 29 and leaves a gap before the text.
			CGRect lableRect = new CGRect(new CGPoint(40, 6), new CGSize(150, 18));
			NSTextField nsTextField = new NSTextField(lableRect);
			nsTextField.StringValue = Header;
			nsTextField.SetLabelStyle(NSTextFieldExtension.EStyles.Body, NotSelectedColor);
			AddSubview(nsTextField);

			CGRect imageRect = new CGRect(new CGPoint(15, 8), new CGSize(14, 14));
			NSImageView imageView = new NSImageView(imageRect);
			string tmp = IconName;
			imageView.Image = NSImage.ImageNamed(tmp);
			AddSubview(imageView);
		}

		string Header { get; set; }
		string IconName { get; set; }
	}
}
