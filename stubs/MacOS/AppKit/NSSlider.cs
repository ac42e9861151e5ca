// Stand-in for AppKit.NSSlider of the macOS SDK: a control with a value; moving it sends its action to its target.
using System;

namespace AppKit
{
	public partial class NSSlider : NSControl
	{
		public NSSlider () { }
		public NSSlider (IntPtr handle) : base (handle) { }
	}
}
