// Stand-in for AppKit.NSEvent of the macOS SDK, with the responder methods that the desktop app's views override. The
// host's input side makes the events with which a run drives the UI (a mouse event at a point in the window).
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public partial class NSEvent : NSObject
	{
		public NSEvent (NSEventType type, CGPoint locationInWindow, nint clickCount)
		{
			LocationInWindow = locationInWindow;
			ClickCount = clickCount;
		}

		public CGPoint LocationInWindow { get; }

		public nint ClickCount { get; }
	}

	public partial class NSResponder
	{
		public virtual void MouseDown (NSEvent theEvent) { }
		public virtual void MouseUp (NSEvent theEvent) { }
		public virtual void MouseDragged (NSEvent theEvent) { }
		public virtual void RightMouseDown (NSEvent theEvent) { }
		public virtual void MouseMoved (NSEvent theEvent) { }
		public virtual void MouseEntered (NSEvent theEvent) { }
		public virtual void MouseExited (NSEvent theEvent) { }
		public virtual void CursorUpdate (NSEvent theEvent) { }
		public virtual bool BecomeFirstResponder () => true;

		/// <summary>Performs the action if this responder has a method exported under its selector.</summary>
		public virtual bool TryToPerformwith (ObjCRuntime.Selector anAction, NSObject anObject) =>
			NSApplication.SharedApplication.SendAction (anAction, this, anObject);
	}
}
