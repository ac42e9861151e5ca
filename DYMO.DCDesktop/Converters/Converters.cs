using System;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Converters
{
	/// <summary>
	/// Shows a brush (a label object's colour) as its colour, and makes a solid brush of a colour chosen.
	/// </summary>
	public class BrushToColorConverter : IValueConverter<DYMOColor>
	{
		public Func<object, DYMOColor> PropertyGetConverter => brush => (brush as DYMOSolidColorBrush)?.Color;

		public Func<DYMOColor, object> PropertySetConverter => color => color == null ? null : new DYMOSolidColorBrush(color);
	}

	/// <summary>
	/// The auto-fit switch: on when the text always fits its box.
	/// </summary>
	public class FitModeToBoolConverter : IValueConverter<bool>
	{
		public Func<object, bool> PropertyGetConverter => fitMode => fitMode is ETextFitMode mode && mode == ETextFitMode.AlwaysFit;

		public Func<bool, object> PropertySetConverter => autoFit => autoFit ? ETextFitMode.AlwaysFit : ETextFitMode.None;
	}
}
