// Part of the stand-in for AppKit.NSColor of the macOS SDK: a colour from its components with alpha.
namespace AppKit
{
	public partial class NSColor
	{
		public static NSColor FromCalibratedRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (red, green, blue, alpha);
	}
}
