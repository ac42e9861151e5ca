using System;
using System.Windows.Input;
using AppKit;
using CoreGraphics;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Resources.Localization;

namespace DYMO.DCDesktop.Mac.CustomControls.MenuItems
{
	/// <summary>
	/// The printer menu's last row: clicking it runs PrinterStatusCommand (the printer status dialog) and closes the
	/// menu.
	/// </summary>
	public class PrinterStatusMenuItem : NSMenuItem
	{
		public PrinterStatusMenuItem() : base(PrinterStatusLoc.PrinterStatus, "")
		{
			var view = new PrinterStatusMenuItemView(this);
			view.Clicked += MenuItem_Clicked;
			View = view;
		}

		public ICommand PrinterStatusCommand { get; set; }

		void MenuItem_Clicked(object sender, EventArgs e)
		{
			Menu?.CancelTracking();
			if (PrinterStatusCommand?.CanExecute(null) == true)
			{
				PrinterStatusCommand.Execute(null);
			}
		}
	}

	/// <summary>
	/// A row of the printer menu under the printers: clicking it runs AddNetworkPrinterCommand (the add network printer
	/// dialog) and closes the menu.
	/// </summary>
	public class AddNetworkPrinterMenuItem : NSMenuItem
	{
		public AddNetworkPrinterMenuItem() : base(MainWindowLoc.Window_Caption, "")
		{
			var view = new PrinterStatusMenuItemView(this);
			view.Clicked += (sender, e) =>
			{
				Menu?.CancelTracking();
				AddNetworkPrinterCommand?.Execute(null);
			};
			View = view;
		}

		public ICommand AddNetworkPrinterCommand { get; set; }
	}

	public class PrinterStatusMenuItemView : BaseSelectableMenuItemView
	{
		public PrinterStatusMenuItemView(NSMenuItem menuItem) : base(menuItem)
		{
			var textField = new NSTextField(new CGRect(new CGPoint(15, 6), new CGSize(300, 18)));
			textField.SetLabelStyle(NSTextFieldExtension.EStyles.Body, NotSelectedColor);
			textField.StringValue = menuItem.Title;
			AddSubview(textField);
		}
	}
}
