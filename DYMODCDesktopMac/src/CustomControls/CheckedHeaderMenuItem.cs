using System;
using AppKit;
using CoreGraphics;
using DYMO.DCDesktop.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	/// <summary>
	/// Menu row showing a label and, for the choice in force, a check mark; clicks come from the custom view, so
	/// the item forwards them itself.
	/// </summary>
	public class CheckedHeaderMenuItem : NSMenuItem, ISelectableMenuItem
	{
		public CheckedHeaderMenuItem(string header, CGRect frame) : base(header, "")
		{
			var view = new CheckedHeaderMenuItemView(header, this, frame);
			view.Clicked += MenuItem_Clicked;
			View = view;
		}

		void MenuItem_Clicked(object sender, EventArgs e)
		{
			NSApplication.SharedApplication.SendAction(Action, Target, this);
			Menu.CancelTracking();
		}
	}

	public class CheckedHeaderMenuItemView : BaseCheckedMenuItemView
	{
		public CheckedHeaderMenuItemView(string header, CheckedHeaderMenuItem menuItem, CGRect frame) : base(menuItem, frame)
		{
			Header = header;
			LayoutControls();
		}

		protected override void LayoutControls()
		{
			base.LayoutControls();
			// The label starts after the check mark.
			NSTextField nsTextField = new NSTextField(new CGRect(new CGPoint(20, 6), new CGSize(Frame.Width - 20, 18)));
			nsTextField.SetLabelStyle(NSTextFieldExtension.EStyles.Body, NotSelectedColor);
			nsTextField.StringValue = Header;
			AddSubview(nsTextField);
		}

		string Header { get; set; }
	}
}
