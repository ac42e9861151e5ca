using AppKit;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.Styles
{
	/// <summary>
	/// The text styles of the interface. SetLabelStyle makes a field a read-only label of the style (a DYMOTextBox
	/// stays an editable box); SetStyle sets the style's font and colour; a DYMOTextBox is layer-backed either way.
	/// </summary>
	public static class NSTextFieldExtension
	{
		public enum EStyles
		{
			HeadLine,
			HeadLine2,
			Title,
			Body,
			BodyDisable,
			SmallBody,
			SmallBodyDisable,
			SmallBodyError,
			DYMOTextBox
		}

		public static void SetLabelStyle(this NSTextField textField, EStyles style)
		{
			textField.SetLabelStyle(style, style == EStyles.DYMOTextBox ? UIColors.UIMain : UIColors.Transparent);
		}

		public static void SetLabelStyle(this NSTextField textField, EStyles style, NSColor backgroundColor)
		{
			textField.SetLabelStyle(style, backgroundColor, TextColor(style));
		}

		public static void SetLabelStyle(this NSTextField textField, EStyles style, NSColor backgroundColor, NSColor textColor)
		{
			var isTextBox = style == EStyles.DYMOTextBox;
			textField.Editable = isTextBox;
			textField.Selectable = isTextBox;
			textField.Bordered = isTextBox;
			textField.Bezeled = isTextBox;
			textField.DrawsBackground = true;
			textField.BackgroundColor = backgroundColor;
			textField.Font = Font(style);
			textField.TextColor = textColor;
			if (isTextBox)
				textField.WantsLayer = true;
		}

		public static void SetStyle(this NSTextField textField, EStyles style)
		{
			textField.Font = Font(style);
			textField.TextColor = TextColor(style);
			// A text box is layer-backed: its callers round its corners on the layer.
			if (style == EStyles.DYMOTextBox)
				textField.WantsLayer = true;
		}

		static NSFont Font(EStyles style)
		{
			switch (style)
			{
				case EStyles.HeadLine:
					return NSFont.SystemFontOfSize(18, NSFontWeight.Bold);
				case EStyles.HeadLine2:
					return NSFont.SystemFontOfSize(14, NSFontWeight.Bold);
				case EStyles.Title:
					return NSFont.SystemFontOfSize(15, NSFontWeight.Medium);
				case EStyles.SmallBody:
				case EStyles.SmallBodyDisable:
				case EStyles.SmallBodyError:
					return NSFont.SystemFontOfSize(11);
				default:
					return NSFont.SystemFontOfSize(13);
			}
		}

		static NSColor TextColor(EStyles style)
		{
			switch (style)
			{
				case EStyles.BodyDisable:
				case EStyles.SmallBodyDisable:
					return UIColors.Disabled;
				case EStyles.SmallBodyError:
					return UIColors.Invalid;
				default:
					return UIColors.TextColor;
			}
		}
	}
}
