// Stands in for the label engine of the maker's SDK: points, sizes, rectangles and margins, in inches.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DYMO.LabelAPI
{
    public struct DYMOPoint
    {
        public DYMOPoint(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
        public static DYMOPoint operator +(DYMOPoint a, DYMOPoint b) => new DYMOPoint(a.X + b.X, a.Y + b.Y);
        public static DYMOPoint operator -(DYMOPoint a, DYMOPoint b) => new DYMOPoint(a.X - b.X, a.Y - b.Y);
    }

    public struct DYMOSize
    {
        public DYMOSize(float width, float height) { Width = width; Height = height; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    /// <summary>A rectangle in inches; a class, so null stands for "no rectangle".</summary>
    public class DYMORect
    {
        public DYMORect() { }
        public DYMORect(DYMOPoint location, DYMOSize size) { Location = location; Size = size; }
        public DYMORect(float x, float y, float width, float height) : this(new DYMOPoint(x, y), new DYMOSize(width, height)) { }
        public DYMOPoint Location { get; set; }
        public DYMOSize Size { get; set; }
        public float Left => Location.X;
        public float Top => Location.Y;
        public float Right => Location.X + Size.Width;
        public float Bottom => Location.Y + Size.Height;
        public bool Contains(DYMORect r) => r.Left >= Left && r.Top >= Top && r.Right <= Right && r.Bottom <= Bottom;
    }

    /// <summary>Margins; a class that tells of a change of a side (the object holding it redraws).</summary>
    public class DYMOThickness : INotifyPropertyChanged
    {
        private float _left, _top, _right, _bottom;
        public DYMOThickness() { }
        public DYMOThickness(float left, float top, float right, float bottom) { _left = left; _top = top; _right = right; _bottom = bottom; }
        public float Left { get => _left; set => Set(ref _left, value); }
        public float Top { get => _top; set => Set(ref _top, value); }
        public float Right { get => _right; set => Set(ref _right, value); }
        public float Bottom { get => _bottom; set => Set(ref _bottom, value); }
        public event PropertyChangedEventHandler PropertyChanged;

        private void Set(ref float field, float value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
