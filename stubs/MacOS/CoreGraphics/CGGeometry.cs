// Stand-in for the geometry structs of CoreGraphics in the macOS SDK (CGPoint, CGSize, CGRect): plain values.
using System;

namespace CoreGraphics
{
	public partial struct CGPoint : IEquatable<CGPoint>
	{
		public static readonly CGPoint Empty;

		public CGPoint (nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint (double x, double y) { X = (nfloat)x; Y = (nfloat)y; }

		public nfloat X { get; set; }
		public nfloat Y { get; set; }

		public bool Equals (CGPoint other) => X == other.X && Y == other.Y;
		public override bool Equals (object obj) => obj is CGPoint other && Equals (other);
		public override int GetHashCode () => HashCode.Combine (X, Y);
		public static bool operator == (CGPoint a, CGPoint b) => a.Equals (b);
		public static bool operator != (CGPoint a, CGPoint b) => !a.Equals (b);
		public override string ToString () => $"{{{X}, {Y}}}";
	}

	public partial struct CGSize : IEquatable<CGSize>
	{
		public static readonly CGSize Empty;

		public CGSize (nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize (double width, double height) { Width = (nfloat)width; Height = (nfloat)height; }

		public nfloat Width { get; set; }
		public nfloat Height { get; set; }

		public bool Equals (CGSize other) => Width == other.Width && Height == other.Height;
		public override bool Equals (object obj) => obj is CGSize other && Equals (other);
		public override int GetHashCode () => HashCode.Combine (Width, Height);
		public static bool operator == (CGSize a, CGSize b) => a.Equals (b);
		public static bool operator != (CGSize a, CGSize b) => !a.Equals (b);
		public override string ToString () => $"{{{Width}, {Height}}}";
	}

	/// <summary>A rectangle in AppKit's coordinates: Top is its lowest Y (Y), Bottom its highest (Y + Height).</summary>
	public partial struct CGRect : IEquatable<CGRect>
	{
		public static readonly CGRect Empty;

		public CGRect (nfloat x, nfloat y, nfloat width, nfloat height) { X = x; Y = y; Width = width; Height = height; }
		public CGRect (double x, double y, double width, double height) : this ((nfloat)x, (nfloat)y, (nfloat)width, (nfloat)height) { }
		public CGRect (CGPoint location, CGSize size) : this (location.X, location.Y, size.Width, size.Height) { }

		public nfloat X { get; set; }
		public nfloat Y { get; set; }
		public nfloat Width { get; set; }
		public nfloat Height { get; set; }

		public CGPoint Location { get => new CGPoint (X, Y); set { X = value.X; Y = value.Y; } }
		public CGSize Size { get => new CGSize (Width, Height); set { Width = value.Width; Height = value.Height; } }

		public nfloat Left => X;
		public nfloat Right => X + Width;
		public nfloat Top => Y;
		public nfloat Bottom => Y + Height;

		public nfloat GetMidX () => X + Width / 2;
		public nfloat GetMidY () => Y + Height / 2;

		public bool Contains (CGPoint point) => point.X >= X && point.X < Right && point.Y >= Y && point.Y < Bottom;

		public bool IntersectsWith (CGRect rect) => rect.X < Right && X < rect.Right && rect.Y < Bottom && Y < rect.Bottom;

		public CGRect UnionWith (CGRect rect)
		{
			var x = (nfloat)Math.Min (X, rect.X);
			var y = (nfloat)Math.Min (Y, rect.Y);
			return new CGRect (x, y, (nfloat)Math.Max (Right, rect.Right) - x, (nfloat)Math.Max (Bottom, rect.Bottom) - y);
		}

		public bool Equals (CGRect other) => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
		public override bool Equals (object obj) => obj is CGRect other && Equals (other);
		public override int GetHashCode () => HashCode.Combine (X, Y, Width, Height);
		public static bool operator == (CGRect a, CGRect b) => a.Equals (b);
		public static bool operator != (CGRect a, CGRect b) => !a.Equals (b);
		public override string ToString () => $"{{{Location}, {Size}}}";
	}
}
