// Stand-in for CoreGraphics.CGContext, CGPath and CGGradient of the macOS SDK: paths are kept, nothing is drawn.
using System;
using System.Collections.Generic;

namespace CoreGraphics
{
	public partial class CGContext : IDisposable
	{
		public void SetLineWidth (nfloat w) { }
		public void SaveState () { }
		public void RestoreState () { }
		public void AddPath (CGPath path) { }
		public void ReplacePathWithStrokedPath () { }
		public void Clip () { }
		public void SetFillColor (CGColor color) { }
		public void SetStrokeColor (CGColor color) { }
		public void MoveTo (nfloat x, nfloat y) { }
		public void AddLineToPoint (nfloat x, nfloat y) { }
		public void ClosePath () { }
		public void FillPath () { }
		public void FillRect (CGRect rect) { }
		public void FillEllipseInRect (CGRect rect) { }
		public void StrokeRectWithWidth (CGRect rect, nfloat width) { }
		public void DrawLinearGradient (CGGradient gradient, CGPoint startPoint, CGPoint endPoint, CGGradientDrawingOptions options) { }
		public void Dispose () { }
	}

	[Flags]
	public enum CGGradientDrawingOptions : uint { None = 0 }

	public partial class CGPath
	{
		readonly List<CGPoint> _points = new List<CGPoint> ();

		public void MoveToPoint (CGPoint point) => _points.Add (point);
		public void AddLineToPoint (CGPoint point) => _points.Add (point);
		public void AddCurveToPoint (CGPoint cp1, CGPoint cp2, CGPoint point) => _points.Add (point);
		public void CloseSubpath () { }
	}

	public partial class CGColorSpace
	{
	}

	public partial class CGGradient
	{
		public CGGradient (CGColorSpace colorspace, CGColor [] colors, nfloat [] locations) { }
	}
}
