// Stands in for the label engine of the maker's SDK: colours (each channel from 0 to 1) and brushes.
using System;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>A colour; a class (null is "no colour"), equal to another of the same channels.</summary>
    public class DYMOColor : ICloneable
    {
        public DYMOColor() { }
        public DYMOColor(float r, float g, float b, float a) { R = r; G = g; B = b; A = a; }
        public float A { get; set; }
        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public static DYMOColor Black => new DYMOColor(0, 0, 0, 1);
        public static DYMOColor White => new DYMOColor(1, 1, 1, 1);
        public static DYMOColor Transparent => new DYMOColor(0, 0, 0, 0);
        public static DYMOColor LightBlue => new DYMOColor(0.678f, 0.847f, 0.902f, 1);
        public object Clone() => new DYMOColor(R, G, B, A);
        public override bool Equals(object obj) => obj is DYMOColor c && c.R == R && c.G == G && c.B == B && c.A == A;
        public override int GetHashCode() => HashCode.Combine(R, G, B, A);
        public static bool operator ==(DYMOColor a, DYMOColor b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(DYMOColor a, DYMOColor b) => !(a == b);
    }

    public abstract class DYMOBrush : IDYMOBrush
    {
        public abstract IDYMOBrush Clone();
    }

    public class DYMOSolidColorBrush : DYMOBrush
    {
        /// <summary>A black brush.</summary>
        public DYMOSolidColorBrush() : this(DYMOColor.Black) { }
        public DYMOSolidColorBrush(DYMOColor color) { Color = color; }
        public DYMOColor Color { get; set; }
        public override IDYMOBrush Clone() => new DYMOSolidColorBrush((DYMOColor)Color?.Clone());
    }

    /// <summary>Colours along the gradient from one colour to another (each channel, alpha too, in a straight line).</summary>
    public static class ColorUtility
    {
        /// <summary>The colour at position 0 (start) to 1 (end).</summary>
        public static DYMOColor GetGradientColor(DYMOColor start, DYMOColor end, float position)
        {
            float L(float a, float b) => a + (b - a) * position;
            return new DYMOColor(L(start.R, end.R), L(start.G, end.G), L(start.B, end.B), L(start.A, end.A));
        }

        /// <summary>The position (0 to 1) on the gradient nearest to the colour; 0 when start and end are the same.</summary>
        public static float GetGradientValue(DYMOColor start, DYMOColor end, DYMOColor color)
        {
            float dr = end.R - start.R, dg = end.G - start.G, db = end.B - start.B, da = end.A - start.A;
            float length = dr * dr + dg * dg + db * db + da * da;
            if (length == 0) return 0;
            float t = ((color.R - start.R) * dr + (color.G - start.G) * dg + (color.B - start.B) * db + (color.A - start.A) * da) / length;
            return Math.Min(1, Math.Max(0, t));
        }
    }

    public static class Brushes
    {
        public static IDYMOBrush Black => new DYMOSolidColorBrush(DYMOColor.Black);
        public static IDYMOBrush White => new DYMOSolidColorBrush(DYMOColor.White);
        public static IDYMOBrush Transparent => new DYMOSolidColorBrush(DYMOColor.Transparent);
    }
}

namespace DYMO.LabelAPI.Interfaces
{
    public interface IDYMOBrush
    {
        IDYMOBrush Clone();
    }
}
