// Part of the stand-in for CoreAnimation.CALayer of the macOS SDK: its anchor point, position and transform are kept.
using CoreGraphics;

namespace CoreAnimation
{
	public partial class CALayer
	{
		public CGPoint AnchorPoint { get; set; } = new CGPoint (0.5, 0.5);

		public CGPoint Position { get; set; }

		public CGAffineTransform AffineTransform { get; set; } = CGAffineTransform.MakeIdentity ();
	}
}
