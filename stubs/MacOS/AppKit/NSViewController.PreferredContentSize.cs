// Part of the stand-in for AppKit.NSViewController of the macOS SDK: the size it asks its popover or window for.
using CoreGraphics;

namespace AppKit
{
	public partial class NSViewController
	{
		public virtual CGSize PreferredContentSize { get; set; }
	}
}
