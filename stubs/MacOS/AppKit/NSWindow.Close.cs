// Part of the stand-in for AppKit.NSWindow of the macOS SDK: the window's close button. PerformClose is how a run
// clicks it (the host's input side): the window closes unless its WindowShouldClose answers false.
using Foundation;

namespace AppKit
{
	public delegate bool NSObjectPredicate (NSObject sender);

	public partial class NSWindow
	{
		public NSObjectPredicate WindowShouldClose { get; set; }

		public virtual void PerformClose (NSObject sender)
		{
			if (WindowShouldClose == null || WindowShouldClose (sender))
				Close ();
		}
	}
}
