/*
 * Mac entry point: initializes the shared application layer, forces the vibrant light appearance
 * on macOS 10.14 or later, logs unhandled exceptions, then starts the Cocoa main loop.
 */
using System;
using AppKit;
using DYMO.CrossPlatform.Common;
using Foundation;

namespace DYMO.DCDesktop.Mac
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			DYMOApplication.Init();

			var osVersion = new NSOperatingSystemVersion(10, 14, 0);

			if (NSProcessInfo.ProcessInfo.IsOperatingSystemAtLeastVersion(osVersion))
				NSApplication.SharedApplication.Appearance = NSAppearance.GetAppearance(NSAppearance.NameVibrantLight);

			// Subscribed before NSApplication.Main, which blocks while the app runs.
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
			NSApplication.Main(args);
		}

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			DYMOLog.Error(e.ExceptionObject as Exception);
		}
	}
}
