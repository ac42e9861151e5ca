using System;
using DYMO.CrossPlatform.Common.MVVM.Binding;

namespace DYMO.DCDesktop.Mac.Converters
{
	/// <summary>
	/// Shows a number through a format whose {0} takes it (e.g. "{0} %" shows 42 as "42 %").
	/// </summary>
	public class IntToStringConverter : IValueConverter<string>
	{
		private readonly string _format;

		public IntToStringConverter(string format)
		{
			_format = format;
		}

		public Func<object, string> PropertyGetConverter => value => string.Format(_format, value);

		/// <summary>
		/// One-way: nothing is written back.
		/// </summary>
		public Func<string, object> PropertySetConverter => p => null;
	}

	/// <summary>
	/// Shows a count through a format whose {0} takes it (e.g. "{0} errors").
	/// </summary>
	public class IntToStringFormatConverter : IntToStringConverter
	{
		public IntToStringFormatConverter(string format) : base(format)
		{
		}
	}
}
