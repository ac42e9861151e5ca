/*
 * Converts bound values to nfloat by parsing their string form, and passes nfloat values back out
 * boxed and unchanged.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using System;

namespace DYMO.Application.Mac.MVVM.Binding.Converters
{
    public class FloatToNFloatConverter : IValueConverter<nfloat>
    {
		public Func<object, nfloat> PropertyGetConverter
		{
			get
			{
				return new Func<object, nfloat>(obj =>
				{
					// Any object whose ToString is numeric works; for example, a boxed 2.5 becomes
					// 2.5.
					return nfloat.Parse(obj.ToString());
				});
			}
		}

		public Func<nfloat, object> PropertySetConverter
		{
			get
			{
				return new Func<nfloat, object>(f => { return f; });
			}
		}
	}
}
