using System;
using System.Globalization;

namespace DYMO.CrossPlatform.Common.MVVM.Binding
{
	/// <summary>
	/// Converts a bound value: PropertyGetConverter turns the source's value into the T the destination shows,
	/// PropertySetConverter turns a T from the destination back into the source's value.
	/// </summary>
	public interface IValueConverter<T>
	{
		Func<object, T> PropertyGetConverter { get; }
		Func<T, object> PropertySetConverter { get; }
	}

	public class ValueConverter<T> : IValueConverter<T>
	{
		public Func<object, T> PropertyGetConverter { get; set; }
		public Func<T, object> PropertySetConverter { get; set; }
	}

	/// <summary>
	/// A control (or a watcher of one) that tells when its bound value changed.
	/// </summary>
	public interface IPropertyChangedNotification : IDisposable
	{
		event EventHandler OnValueChanged;
	}

	/// <summary>
	/// A control (or a watcher of one) that tells when the user asked for its command.
	/// </summary>
	public interface ICommandInitiated : IDisposable
	{
		event EventHandler OnCommandInitiated;
	}

	/// <summary>
	/// A command source that can be enabled and disabled as its command can run or not.
	/// </summary>
	public interface ICommandInitiatedWithEnabling : ICommandInitiated
	{
		bool Enabled { get; set; }
	}

	/// <summary>
	/// Reads and writes one value, through its converter where there is one.
	/// </summary>
	public interface IPropertyGetterSetter<T>
	{
		T Value { get; set; }
		IValueConverter<T> Converter { get; }
	}

	/// <summary>
	/// A named property of an object, read and written by reflection; with a converter, the property's value is
	/// converted to T on reading and back on writing.
	/// </summary>
	public class ReflectionProperty<T> : IPropertyGetterSetter<T>
	{
		readonly object _target;
		readonly string _propertyName;

		public ReflectionProperty (object target, string propertyName, IValueConverter<T> converter = null)
		{
			_target = target;
			_propertyName = propertyName;
			Converter = converter;
		}

		public IValueConverter<T> Converter { get; }

		public T Value {
			get {
				var value = Implementation.Bindings.PropertyPath.GetValue (_target, _propertyName);
				return Converter != null ? Converter.PropertyGetConverter (value) : (T)Implementation.Bindings.PropertyPath.ConvertTo (value, typeof (T));
			}
			set => Implementation.Bindings.PropertyPath.SetValue (_target, _propertyName, Converter != null ? Converter.PropertySetConverter (value) : value);
		}
	}

	/// <summary>
	/// Converters shared by bindings.
	/// </summary>
	public static class CustomConverters
	{
		/// <summary>Reads a number that may carry group separators (e.g. "1,234"); empty or invalid text gives 0.</summary>
		public static int ConvertFormattedStringToInt (object value)
		{
			return int.TryParse (value?.ToString (), NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out var result) ? result : 0;
		}

		public static object ConvertIntToString (int value) => value.ToString (CultureInfo.CurrentCulture);
	}
}

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.PropertyGetterSetters
{
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// The item of type U in a list: reading gives it (or null), writing puts the new one in its place.
	/// </summary>
	public class CollectionTypeProperty<T, U> : IPropertyGetterSetter<T> where U : T where T : class
	{
		readonly IList<T> _collection;

		public CollectionTypeProperty (IList<T> collection)
		{
			_collection = collection;
		}

		public IValueConverter<T> Converter => null;

		public T Value {
			get => _collection.OfType<U> ().FirstOrDefault ();
			set {
				var index = _collection.IndexOf (Value);
				if (index >= 0)
					_collection [index] = value;
				else
					_collection.Add (value);
			}
		}
	}
}
