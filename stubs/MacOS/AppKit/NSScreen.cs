// Stand-in for AppKit.NSScreen of the macOS SDK: one main screen of the scale a Retina display has.
using Foundation;

namespace AppKit
{
	public partial class NSScreen : NSObject
	{
		public static NSScreen MainScreen { get; } = new NSScreen ();

		public virtual nfloat BackingScaleFactor => 2;
	}
}
