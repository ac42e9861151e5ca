// Stand-in for AppKit.NSWindow and NSWindowController of the macOS SDK. Showing a window prints one line with its
// title and its content controller's class; closing the last one lets the delegate end the app.
using System;
using Foundation;

namespace AppKit
{
	public partial class NSWindow : NSResponder
	{
		NSViewController _contentViewController;
		NSView _contentView;

		public NSWindow () { }
		public NSWindow (IntPtr handle) : base (handle) { }

		public virtual string Title { get; set; } = "";

		public bool IsVisible { get; private set; }

		public NSWindowController WindowController { get; internal set; }

		public NSView ContentView {
			get => _contentView;
			set {
				_contentView = value;
				if (value != null)
					value.Window = this;
			}
		}

		public NSViewController ContentViewController {
			get => _contentViewController;
			set {
				_contentViewController = value;
				// The view is in the window by the time the controller's ViewDidLoad runs (the code styles its window there).
				if (value != null && !value.ViewLoaded) {
					value.LoadView ();
					ContentView = value.View;
					value.ViewDidLoad ();
				} else
					ContentView = value?.View;
			}
		}

		public static NSWindow GetWindowWithContentViewController (NSViewController contentViewController)
		{
			return new NSWindow { Title = contentViewController.Title ?? "", ContentViewController = contentViewController };
		}

		public virtual void Center () { }

		public virtual void MakeKeyAndOrderFront (NSObject sender)
		{
			if (IsVisible) {
				NSApplication.SharedApplication.WindowShown (this);
				return;
			}
			IsVisible = true;
			NSApplication.SharedApplication.WindowShown (this);
			Console.WriteLine ($"Window shown: \"{Title}\" ({ContentViewController?.GetType ().Name ?? "no content controller"})");
			Appear (ContentViewController, c => c.ViewWillAppear ());
			Appear (ContentViewController, c => c.ViewDidAppear ());
		}

		/// <summary>As on the host, the controllers embedded in the content controller appear with it.</summary>
		static void Appear (NSViewController controller, Action<NSViewController> call)
		{
			if (controller == null)
				return;
			call (controller);
			foreach (var child in controller.ChildViewControllers)
				Appear (child, call);
		}

		public virtual void Close ()
		{
			if (!IsVisible)
				return;
			IsVisible = false;
			ContentViewController?.ViewWillDisappear ();
			ContentViewController?.ViewDidDisappear ();
			NSApplication.SharedApplication.WindowClosed (this);
		}
	}

	public partial class NSWindowController : NSResponder
	{
		NSWindow _window;

		public NSWindowController () { }
		public NSWindowController (IntPtr handle) : base (handle) { }

		public NSStoryboard Storyboard { get; internal set; }

		public virtual NSWindow Window {
			get => _window;
			set {
				_window = value;
				if (value != null)
					value.WindowController = this;
			}
		}

		public NSViewController ContentViewController {
			get => Window?.ContentViewController;
			set => Window.ContentViewController = value;
		}

		public virtual void ShowWindow (NSObject sender)
		{
			Window?.MakeKeyAndOrderFront (sender);
		}

		public virtual void Close ()
		{
			Window?.Close ();
		}
	}
}
