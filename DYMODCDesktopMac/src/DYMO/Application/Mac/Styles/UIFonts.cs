using AppKit;
using DYMO.DCDesktop.Mac;

namespace DYMO.Application.Mac.Styles
{
	/// <summary>
	/// The fonts of the application's interface, one per font style.
	/// </summary>
	public static class UIFonts
	{
		public static NSFont UIFont(EFontStyle style)
		{
			switch (style)
			{
				case EFontStyle.Header:
					return NSFont.SystemFontOfSize(16, NSFontWeight.Bold);
				case EFontStyle.BaseBold:
					return NSFont.SystemFontOfSize(13, NSFontWeight.Bold);
				case EFontStyle.UIButton:
					return NSFont.SystemFontOfSize(11);
				default:
					return NSFont.SystemFontOfSize(13);
			}
		}
	}
}
