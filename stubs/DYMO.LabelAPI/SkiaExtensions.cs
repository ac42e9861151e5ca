// Stands in for the label engine of the maker's SDK: its helpers over SkiaSharp paints.
using SkiaSharp;

namespace DYMO.LabelAPI
{
    public static class SkiaExtensions
    {
        /// <summary>Measures the text with the paint's typeface and size: its advance width, and its bounds into bounds.</summary>
        public static float MeasureTextExt(this SKPaint paint, string text, ref SKRect bounds) => paint.MeasureText(text ?? "", ref bounds);
    }
}
