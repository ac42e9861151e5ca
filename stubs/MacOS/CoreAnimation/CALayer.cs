// Stand-in for CoreAnimation.CALayer of the macOS SDK: it keeps what is set on it; nothing is drawn.
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public partial class CALayer : NSObject
	{
		public CGColor BackgroundColor { get; set; }
	}
}
