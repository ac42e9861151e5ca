using System;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.DCDesktop.Mac.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.DCDesktop.Mac.Converters
{
	/// <summary>
	/// A printer's large picture.
	/// </summary>
	public class PrinterToNSImageConverter : IValueConverter<NSImage>
	{
		public Func<object, NSImage> PropertyGetConverter => value => value is IPrinter printer ? NSImage.ImageNamed(PrinterImageHelper.ImageName(printer, true)) : null;

		public Func<NSImage, object> PropertySetConverter => p => null;
	}

	/// <summary>
	/// The picture of a printer's connection status.
	/// </summary>
	public class PrinterStatusToNSImageConverter : IValueConverter<NSImage>
	{
		public Func<object, NSImage> PropertyGetConverter => value => value is IPrinter printer ? NSImage.ImageNamed(PrinterImageHelper.ConnectionImageName(printer)) : null;

		public Func<NSImage, object> PropertySetConverter => p => null;
	}

	/// <summary>
	/// The picture of a printer's battery level; none for a printer without a battery.
	/// </summary>
	public class PrinterBatteryStatusToNSImageConverter : IValueConverter<NSImage>
	{
		public Func<object, NSImage> PropertyGetConverter => value => (value as IPrinter)?.PrinterCommunication is IBattery battery ? NSImage.ImageNamed(PrinterImageHelper.BatteryImageName(battery)) : null;

		public Func<NSImage, object> PropertySetConverter => p => null;
	}
}
