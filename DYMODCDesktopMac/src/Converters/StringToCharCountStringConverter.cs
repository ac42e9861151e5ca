using System;
using DYMO.CrossPlatform.Common.MVVM.Binding;

namespace DYMO.DCDesktop.Mac.Converters
{
	/// <summary>
	/// Shows how many characters of the most allowed a text has, as "count/max" (e.g. "12/160").
	/// </summary>
	public class StringToCharCountStringConverter : IValueConverter<string>
	{
		private readonly int _maxLength;

		public StringToCharCountStringConverter(int maxLength)
		{
			_maxLength = maxLength;
		}

		public Func<object, string> PropertyGetConverter => value => $"{(value as string ?? "").Length}/{_maxLength}";

		/// <summary>
		/// One-way: nothing is written back.
		/// </summary>
		public Func<string, object> PropertySetConverter => p => null;
	}
}
