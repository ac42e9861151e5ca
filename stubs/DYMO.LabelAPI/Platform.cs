// Stands in for the label engine of the maker's SDK: the machine's font families, its unit conversions for a resolution,
// and its bitmap; and for the maker's common library shipped with it: what it asks of the platform (DYMO.Common.Interfaces).
using System.Collections.Generic;
using System.Linq;
using DYMO.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;

namespace DYMO.LabelAPI.PlatformSpecific
{
    /// <summary>The machine's font families as SkiaSharp finds them; every culture gets the machine's default family.</summary>
    public class FontFamilyHelper : IFontFamilyHelper
    {
        private IDictionary<string, string> _families;
        public IDictionary<string, string> FontFamilies => _families ??= SKFontManager.Default.FontFamilies.Distinct().ToDictionary(f => f, f => f);
        public string GetDefaultFontFamily(string cultureName) => LabelRenderer.Typeface(new FontInfo()).FamilyName;
    }

    /// <summary>Conversions between points (1/72 inch), inches and pixels of a resolution.</summary>
    public static class ResolutionHelper
    {
        public static float ToPixelFromPoint(float points, IResolution resolution) => points * resolution.DPI / 72f;
        public static float ToPointFromPixel(float pixels, IResolution resolution) => pixels * 72f / resolution.DPI;
        /// <summary>Inches to pixels at the resolution's DPI times its scale.</summary>
        public static float ToScaledPixelFromInches(this float inches, IResolution resolution) => inches * resolution.DPI * resolution.Scale;
    }

    /// <summary>A bitmap drawn by the engine; the platform's layer turns it into its own image.</summary>
    public class DYMOBitmap
    {
        public DYMOBitmap(SKBitmap bitmap) { Bitmap = bitmap; }
        public SKBitmap Bitmap { get; }
    }
}

namespace DYMO.Common.Interfaces
{
    /// <summary>The screen's resolution; the platform's layer implements it.</summary>
    public interface IScreenDPIHelper
    {
        uint GetScreenDPI();
        /// <summary>The screen's backing scale (2 on a Retina screen).</summary>
        float GetScreenScale();
    }

    public interface IFontFamilyHelper
    {
        /// <summary>The machine's font families, by name.</summary>
        IDictionary<string, string> FontFamilies { get; }
        /// <summary>The family that text of the given culture or language (e.g. "en-US", "Japanese") is written in.</summary>
        string GetDefaultFontFamily(string cultureName);
    }
}
