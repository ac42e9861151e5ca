using System;
using AppKit;
using CoreGraphics;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.CustomControls.MenuItems
{
	/// <summary>
	/// Menu row of one printer, shown by a PrinterMenuItemView; clicks come from the custom view, so the item
	/// forwards them itself.
	/// </summary>
	public class PrinterMenuItem : NSMenuItem, ISelectableMenuItem
	{
		public PrinterMenuItem(IPrinter printer, CGRect frame) : base(printer.Name, "")
		{
			var view = new PrinterMenuItemView(printer, this, frame);
			view.Clicked += MenuItem_Clicked;
			View = view;
		}

		void MenuItem_Clicked(object sender, EventArgs e)
		{
			NSApplication.SharedApplication.SendAction(Action, Target, this);
			Menu.CancelTracking();
		}
	}
}
