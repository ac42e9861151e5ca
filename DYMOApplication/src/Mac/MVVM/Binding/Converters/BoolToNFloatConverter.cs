/*
 * Maps a boolean expanded flag to one of two heights, and maps a height back to the flag.
 */
using CoreGraphics;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using System;

namespace DYMO.Application.Mac.MVVM.Binding.Converters
{
    public class BoolToNFloatConverter : IValueConverter<nfloat>
    {
		private nfloat _collapsedHeight;
		private nfloat _expandedHeight;

		public BoolToNFloatConverter(nfloat collapsedHeight, nfloat expandedHeight)
		{
			this._collapsedHeight = collapsedHeight;
			this._expandedHeight = expandedHeight;
		}

		public Func<object, nfloat> PropertyGetConverter
		{
			get
			{
				return new Func<object, nfloat>(obj =>
				{
					return ((bool)obj) ? _expandedHeight : _collapsedHeight;
				});
			}
		}

		public Func<nfloat, object> PropertySetConverter
		{
			get
			{
				// Only a value exactly equal to the expanded height converts back to true. For
				// example, with collapsed 0 and expanded 120, true gives 120 and 60 gives false.
				return new Func<nfloat, object>(f => { return (f == _expandedHeight) ? true : false; });
			}
		}
	}
}
