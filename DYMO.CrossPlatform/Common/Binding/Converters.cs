using System;
using System.Net;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
	/// <summary>true shows as false and back.</summary>
	public class InverseBoolConverter : IValueConverter<bool>
	{
		public Func<object, bool> PropertyGetConverter => value => !(bool)value;
		public Func<bool, object> PropertySetConverter => value => !value;
	}

	/// <summary>null shows as an empty string; the text goes back as it is.</summary>
	public class NullToEmptyStringConverter : IValueConverter<string>
	{
		public Func<object, string> PropertyGetConverter => value => value?.ToString () ?? string.Empty;
		public Func<string, object> PropertySetConverter => value => value;
	}

	/// <summary>true where the value is null (e.g. hidden while there is nothing to show).</summary>
	public class NullToBoolConverter : IValueConverter<bool>
	{
		public Func<object, bool> PropertyGetConverter => value => value == null;
		public Func<bool, object> PropertySetConverter => value => throw new NotSupportedException ();
	}

	/// <summary>true where the text is null or empty (e.g. an error mark hidden while there is no error).</summary>
	public class IsEmptyStringConverter : IValueConverter<bool>
	{
		public Func<object, bool> PropertyGetConverter => value => string.IsNullOrEmpty (value as string);
		public Func<bool, object> PropertySetConverter => value => throw new NotSupportedException ();
	}

	/// <summary>An IP address as its text; text that is no address goes back as null.</summary>
	public class IPAddressToStringConverter : IValueConverter<string>
	{
		public Func<object, string> PropertyGetConverter => value => value?.ToString () ?? string.Empty;
		public Func<string, object> PropertySetConverter => value => IPAddress.TryParse (value, out var address) ? address : null;
	}
}
