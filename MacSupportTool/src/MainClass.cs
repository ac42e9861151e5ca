/*
 * Entry point: initializes AppKit, forces the vibrant light appearance on macOS 10.14 or later,
 * then hands control to the main event loop.
 */
using AppKit;
using Foundation;

namespace MacSupportTool
{
	static class MainClass
	{
		static void Main (string [] args)
		{
			NSApplication.Init ();

			NSOperatingSystemVersion version = new NSOperatingSystemVersion (10, 14, 0);
			if (NSProcessInfo.ProcessInfo.IsOperatingSystemAtLeastVersion (version)) {
				NSApplication.SharedApplication.Appearance = NSAppearance.GetAppearance (NSAppearance.NameVibrantLight);
			}

			NSApplication.Main (args);
		}
	}
}
