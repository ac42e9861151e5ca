/*
 * A combo box of print quality choices, each drawn as a non-editable, vertically centered label
 * showing the value's display name. The list always holds grayscale, graphic and text, and it adds
 * high-speed printing only when ShowHighSpeedOption is true.
 */
using System.Collections.Generic;
using AppKit;
using DYMO.CrossPlatform.Common;
using DYMO.DCDesktop.Misc;
using Foundation;
using System;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Register("PrintQualityComboBox")]
    public class PrintQualityComboBox : GenericComboBox<EDesktopPrintQuality>
	{
		private bool _showHighSpeedOption;
		public bool ShowHighSpeedOption
		{
			get => _showHighSpeedOption;
			set
			{
				_showHighSpeedOption = value;
				// Setting the option rebuilds the whole data source and reapplies the layer
				// styling.
				LocalInitialize();
			}
		}

		public PrintQualityComboBox(CGRect rect) : base(rect)
		{
			LocalInitialize();
		}

		public PrintQualityComboBox(IntPtr handle) : base(handle)
		{
			LocalInitialize();
		}

		[Export("initWithCoder:")]
		public PrintQualityComboBox(NSCoder coder) : base(coder)
		{
			LocalInitialize();
		}
		private void LocalInitialize()
        {
			WantsLayer = true;
			Layer.BorderWidth =(nfloat)1f;
			Layer.BorderColor = NSColor.LightGray.CGColor;
			Layer.BackgroundColor = NSColor.White.CGColor;
			var ItList = new List<EDesktopPrintQuality>()
			{
				EDesktopPrintQuality.GRAYSCALE,
				EDesktopPrintQuality.GRAPHIC,
				EDesktopPrintQuality.TEXT
			};

			if (ShowHighSpeedOption)
			{
				ItList.Add(EDesktopPrintQuality.HIGH_SPEED_PRINTING);
			}
			SetDataSource(GeneratePQTypeView, ItList);
		}

		NSView GeneratePQTypeView(EDesktopPrintQuality pq)
		{
			var options = new NSTextField();
			options.Cell = new VerticallyCenteredTextFieldCell();
			// A value without a display name shows as an empty row rather than null.
			options.StringValue = DisplayAttributeHelper.GetDisplayName(pq) ?? "";
			options.Editable = false;
			options.DrawsBackground = false;
			options.Selectable = false;
			// Forces the light Aqua look on each row view.
			options.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);

			return options;

		}
	}
}
