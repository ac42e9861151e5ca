// Stand-in for AppKit.NSApplication and NSApplicationDelegate of the macOS SDK. Main creates the delegate registered
// as "AppDelegate", shows the initial controller of the main storyboard that Info.plist names, calls
// DidFinishLaunching and runs the main-thread queue until Terminate.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public partial class NSApplicationDelegate : NSObject
	{
		public virtual void DidFinishLaunching (NSNotification notification) { }
		public virtual void WillTerminate (NSNotification notification) { }
		public virtual bool ApplicationShouldTerminateAfterLastWindowClosed (NSApplication sender) => false;
	}

	public partial class NSApplication : NSResponder
	{
		static NSApplication _shared;
		readonly List<NSWindow> _windows = new List<NSWindow> ();

		public static NSApplication SharedApplication => _shared ?? (_shared = new NSApplication ());

		public static void Init ()
		{
			_ = SharedApplication;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void Main (string [] args)
		{
			RegisteredTypes.MainAssembly = System.Reflection.Assembly.GetCallingAssembly ();
			var app = SharedApplication;
			app._terminated = false;
			var delegateType = RegisteredTypes.Find ("AppDelegate");
			if (delegateType != null && app.Delegate == null)
				app.Delegate = (NSApplicationDelegate)Activator.CreateInstance (delegateType, true);

			var storyboardName = NSBundle.MainBundle.ObjectForInfoDictionary ("NSMainStoryboardFile")?.ToString ();
			if (!string.IsNullOrEmpty (storyboardName)) {
				var initial = NSStoryboard.FromName (storyboardName, null).InstantiateInitialController ();
				if (initial is NSWindowController windowController)
					windowController.ShowWindow (app);
				else if (initial is NSViewController viewController)
					NSWindow.GetWindowWithContentViewController (viewController).MakeKeyAndOrderFront (app);
			}

			app.Delegate?.DidFinishLaunching (new NSNotification ("NSApplicationDidFinishLaunchingNotification", app));
			if (!app._terminated)
				MainThread.Run ();
		}

		bool _terminated;

		public NSApplicationDelegate Delegate { get; set; }

		public NSAppearance Appearance { get; set; }

		public NSWindow [] Windows => _windows.ToArray ();

		public NSWindow KeyWindow { get; internal set; }

		public NSWindow MainWindow => KeyWindow;

		internal void WindowShown (NSWindow window)
		{
			_windows.Remove (window);
			_windows.Add (window);
			KeyWindow = window;
		}

		internal void WindowClosed (NSWindow window)
		{
			_windows.Remove (window);
			if (KeyWindow == window)
				KeyWindow = _windows.Count > 0 ? _windows [_windows.Count - 1] : null;
			if (_windows.Count == 0 && Delegate != null && Delegate.ApplicationShouldTerminateAfterLastWindowClosed (this))
				Terminate (this);
		}

		public void Terminate (NSObject sender)
		{
			if (_terminated)
				return;
			_terminated = true;
			Delegate?.WillTerminate (new NSNotification ("NSApplicationWillTerminateNotification", this));
			MainThread.Stop ();
		}
	}
}
