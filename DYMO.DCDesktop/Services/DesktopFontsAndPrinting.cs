using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using SkiaSharp;

namespace DYMO.DCDesktop
{
	/// <summary>
	/// The fonts of the machine that labels can use, by family name.
	/// </summary>
	public class DYMOSystemFonts
	{
		public static DYMOSystemFonts Instance { get; } = new DYMOSystemFonts();

		Dictionary<string, DYMOFontFamily> _fonts;

		/// <summary>The machine's font families, sorted by name.</summary>
		public Dictionary<string, DYMOFontFamily> SupportedFontsForCurrentLanguage =>
			_fonts ?? (_fonts = SKFontManager.Default.FontFamilies.Distinct().OrderBy(f => f).ToDictionary(f => f, f => new DYMOFontFamily(f)));
	}

	public class DYMOFontFamily
	{
		public DYMOFontFamily(string familyName)
		{
			FamilyName = familyName;
		}

		public string FamilyName { get; }
	}
}

namespace DYMO.DCDesktop.Misc
{
	/// <summary>
	/// The print qualities a printer offers: its default (grayscale), graphics (barcodes and images), text, and high
	/// speed where the printer has it.
	/// </summary>
	public enum EDesktopPrintQuality
	{
		[Display(Name = "Auto")] GRAYSCALE,
		[Display(Name = "Barcodes and graphics")] GRAPHIC,
		[Display(Name = "Text")] TEXT,
		[Display(Name = "High speed")] HIGH_SPEED_PRINTING
	}
}
