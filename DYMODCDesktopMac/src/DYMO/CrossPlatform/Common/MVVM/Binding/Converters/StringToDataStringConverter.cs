/*
 * Binding converter between a plain string and a DataString: reading returns the bound
 * DataString's Text, and writing wraps the string in a new DataString.
 */
using System;
using DYMO.LabelAPI;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Converters
{
	public class StringToDataStringConverter : IValueConverter<string>
	{
		public Func<object, string> PropertyGetConverter 
		{
			get
			{
				return delegate (object obj) 
				{
					DataString textData = obj as DataString;
					return textData.Text;
				};
			}
		}

		public Func<string, object> PropertySetConverter 
		{
			get 
			{
				return delegate (string s) 
				{
					return new DataString (s);
				};
			}
		}
	}

}
