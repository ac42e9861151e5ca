// Stand-in for AppKit.NSColor and NSAppearance of the macOS SDK: values kept, nothing drawn.
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public partial class NSColor : NSObject
	{
		NSColor (nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			RedComponent = red;
			GreenComponent = green;
			BlueComponent = blue;
			AlphaComponent = alpha;
		}

		public nfloat RedComponent { get; }
		public nfloat GreenComponent { get; }
		public nfloat BlueComponent { get; }
		public nfloat AlphaComponent { get; }

		public CGColor CGColor => new CGColor (RedComponent, GreenComponent, BlueComponent, AlphaComponent);

		public static NSColor FromCalibratedRgb (nfloat red, nfloat green, nfloat blue) => new NSColor (red, green, blue, 1);
	}

	public partial class NSAppearance : NSObject
	{
		public static readonly NSString NameAqua = "NSAppearanceNameAqua";
		public static readonly NSString NameVibrantLight = "NSAppearanceNameVibrantLight";

		NSAppearance (string name)
		{
			Name = name;
		}

		public string Name { get; }

		public static NSAppearance GetAppearance (NSString name) => new NSAppearance (name);
	}
}
