// Part of the stand-in for CoreAnimation.CALayer of the macOS SDK, with CABasicAnimation: what the desktop app's views
// set on their layers is kept; nothing is drawn or animated.
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
	public partial class CALayer
	{
		readonly Dictionary<string, CAAnimation> _animations = new Dictionary<string, CAAnimation> ();

		public CGColor BorderColor { get; set; }
		public nfloat BorderWidth { get; set; }
		public nfloat CornerRadius { get; set; }
		public CGColor ShadowColor { get; set; }
		public CGSize ShadowOffset { get; set; }
		public float ShadowOpacity { get; set; }
		public nfloat ShadowRadius { get; set; }

		public void AddAnimation (CAAnimation animation, string key) => _animations [key] = animation;

		public void RemoveAnimation (string key) => _animations.Remove (key);
	}

	public partial class CAAnimation : NSObject
	{
		public float RepeatCount { get; set; }
		public float Speed { get; set; } = 1;
	}

	public partial class CAPropertyAnimation : CAAnimation
	{
		public string KeyPath { get; set; }
	}

	public partial class CABasicAnimation : CAPropertyAnimation
	{
		public NSObject From { get; set; }
		public NSObject To { get; set; }
	}
}
