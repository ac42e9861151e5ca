// Part of the stand-in for AppKit.NSWindow of the macOS SDK: the members the desktop app's windows override or set.
namespace AppKit
{
	public partial class NSWindow
	{
		public virtual bool CanBecomeKeyWindow => true;
	}
}
