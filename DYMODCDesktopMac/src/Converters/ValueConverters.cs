using System;
using AppKit;
using DYMO.AddressBook;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.Converters
{
	/// <summary>
	/// A flag shown as a check box or radio button state, both ways: true is On, or Off where the converter is inverted.
	/// </summary>
	public class BoolToCellStateConverter : IValueConverter<NSCellStateValue>
	{
		private readonly bool _inverted;

		public BoolToCellStateConverter(bool inverted)
		{
			_inverted = inverted;
		}

		public Func<object, NSCellStateValue> PropertyGetConverter => value => (value is bool flag && flag != _inverted) ? NSCellStateValue.On : NSCellStateValue.Off;

		public Func<NSCellStateValue, object> PropertySetConverter => state => (state == NSCellStateValue.On) != _inverted;
	}

	/// <summary>
	/// The opposite of a flag (for Hidden), which also sets a spinner going while the flag is true.
	/// </summary>
	public class InverseBoolConverterWithSpinner : IValueConverter<bool>
	{
		private readonly DYMOSpinner _spinner;

		public InverseBoolConverterWithSpinner(DYMOSpinner spinner)
		{
			_spinner = spinner;
		}

		public Func<object, bool> PropertyGetConverter => value =>
		{
			var flag = value is bool b && b;
			if (flag)
			{
				_spinner?.StartAnimation();
			}
			return !flag;
		};

		public Func<bool, object> PropertySetConverter => value => !value;
	}

	/// <summary>
	/// An address list's name put into a format ({0}).
	/// </summary>
	public class AddressListToStringFormatConverter : IValueConverter<string>
	{
		private readonly string _format;

		public AddressListToStringFormatConverter(string format)
		{
			_format = format;
		}

		public Func<object, string> PropertyGetConverter => value => string.Format(_format, (value as AddressList)?.Name);

		public Func<string, object> PropertySetConverter => p => null;
	}

	/// <summary>
	/// A data table as a table view's data source (its rows).
	/// </summary>
	public class DataTableToTableViewDataSourceConverter : IValueConverter<NSTableViewDataSource>
	{
		public Func<object, NSTableViewDataSource> PropertyGetConverter => value => new DataTableDataSource(value as DataTable);

		public Func<NSTableViewDataSource, object> PropertySetConverter => p => null;
	}
}
