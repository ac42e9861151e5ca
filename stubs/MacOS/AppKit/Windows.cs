// Stand-in for the AppKit window-level types of the macOS SDK that the desktop app's UI uses: NSWindow's frame, key
// state and first responder, modal sessions of NSApplication (a modal run works the main-thread queue until
// StopModal), NSPopover, NSMenu and NSMenuItem, the open and save panels (they answer with the path that
// DYMO_OPEN_PANEL_PATH / DYMO_SAVE_PANEL_PATH name, or cancel where it is unset), NSWorkspace (opening a URL prints one
// line), the pasteboard in memory, NSPrinter (the print queues that the stand-in makequeues tool made) and NSTextInputContext.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public partial class NSWindow
	{
		public NSWindow (CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
			Frame = contentRect;
			StyleMask = aStyle;
		}

		public NSWindow (NSCoder coder) { }

		public virtual CGRect Frame { get; set; }

		public virtual void SetFrame (CGRect frameRect, bool display) => Frame = frameRect;

		public virtual void SetFrameOrigin (CGPoint aPoint) => Frame = new CGRect (aPoint, Frame.Size);

		public virtual void SetContentSize (CGSize aSize) => Frame = new CGRect (Frame.Location, aSize);

		public virtual NSWindowLevel Level { get; set; }

		public virtual NSWindowTitleVisibility TitleVisibility { get; set; }

		public NSResponder FirstResponder { get; private set; }

		public virtual bool MakeFirstResponder (NSResponder aResponder)
		{
			if (aResponder != null && !aResponder.BecomeFirstResponder ())
				return false;
			FirstResponder = aResponder;
			return true;
		}

		public event EventHandler DidResignKey;

		public virtual void MakeKeyWindow ()
		{
			var app = NSApplication.SharedApplication;
			var old = app.KeyWindow;
			if (old == this)
				return;
			app.KeyWindow = this;
			old?.DidResignKey?.Invoke (old, EventArgs.Empty);
		}
	}

	public partial class NSWindowController
	{
		public NSWindowController (NSWindow window)
		{
			Window = window;
		}
	}

	public partial class NSApplication
	{
		/// <summary>The window of the modal session running now, or null.</summary>
		public NSWindow ModalWindow { get; private set; }

		/// <summary>Runs a modal session: while the main-thread queue runs, its work is done here until StopModal;
		/// without a running queue (a test driving the UI) the session stays open and this returns at once.</summary>
		public nint RunModalForWindow (NSWindow theWindow)
		{
			var outer = ModalWindow;
			ModalWindow = theWindow;
			if (!MainThread.IsRunning)
				return 0;
			MainThread.RunUntil (() => ModalWindow != theWindow);
			ModalWindow = outer;
			return 0;
		}

		public void StopModal ()
		{
			ModalWindow = null;
		}

		public void ActivateIgnoringOtherApps (bool flag) { }

		/// <summary>Sends an action message to the target: its method exported or marked as an action under the selector.</summary>
		public bool SendAction (Selector theAction, NSObject theTarget, NSObject sender)
		{
			if (theTarget == null || theAction == null)
				return false;
			for (var type = theTarget.GetType (); type != null; type = type.BaseType) {
				var method = type.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (m => m.GetCustomAttribute<ActionAttribute> ()?.Selector == theAction.Name
						|| m.GetCustomAttribute<ExportAttribute> ()?.Selector == theAction.Name);
				if (method != null) {
					method.Invoke (theTarget, method.GetParameters ().Length == 1 ? new object [] { sender } : null);
					return true;
				}
			}
			return false;
		}
	}

	public partial class NSPopover : NSResponder
	{
		public virtual NSViewController ContentViewController { get; set; }

		public virtual NSPopoverBehavior Behavior { get; set; }

		public virtual bool Shown { get; private set; }

		/// <summary>Shows the content controller's view (loading it) beside that rectangle of the view.</summary>
		public virtual void Show (CGRect relativeToRect, NSView positioningView, NSRectEdge preferredEdge)
		{
			_ = ContentViewController?.View;
			ContentViewController?.ViewWillAppear ();
			Shown = true;
			ContentViewController?.ViewDidAppear ();
		}

		public virtual void Close () => Shown = false;
	}

	public partial class NSMenu : NSObject
	{
		readonly List<NSMenuItem> _items = new List<NSMenuItem> ();

		public NSMenu () { }

		public NSMenuItem [] Items => _items.ToArray ();

		public virtual nfloat MinimumWidth { get; set; }

		public virtual bool AutoEnablesItems { get; set; } = true;

		public void AddItem (NSMenuItem newItem)
		{
			newItem.Menu = this;
			_items.Add (newItem);
		}

		public void RemoveAllItems ()
		{
			foreach (var item in _items)
				item.Menu = null;
			_items.Clear ();
		}

		/// <summary>Shows the menu; the host's input side then chooses an item (NSMenuItem.PerformClick).</summary>
		public bool PopUpMenu (NSMenuItem item, CGPoint location, NSView view) => true;

		public void CancelTracking () { }
	}

	public partial class NSMenuItem
	{
		public NSMenuItem (string title, string charCode) { Title = title; }
		public NSMenuItem (NSCoder coder) { }

		public virtual string Title { get; set; } = "";

		public virtual NSView View { get; set; }

		public virtual NSObject Target { get; set; }

		public virtual Selector Action { get; set; }

		public NSMenu Menu { get; internal set; }

		/// <summary>The host's input side: the user chooses the item; its menu closes, Activated is raised and the
		/// item's action is sent to its target.</summary>
		public void PerformClick ()
		{
			if (!Enabled)
				return;
			Menu?.CancelTracking ();
			Activated?.Invoke (this, EventArgs.Empty);
			NSApplication.SharedApplication.SendAction (Action, Target, this);
		}
	}

	public partial class NSPanel : NSWindow
	{
	}

	/// <summary>A save panel: BeginSheet answers 1 (OK) with the path DYMO_SAVE_PANEL_PATH names, or 0 (cancel).</summary>
	public partial class NSSavePanel : NSPanel
	{
		protected virtual string PathVariable => "DYMO_SAVE_PANEL_PATH";

		public virtual string [] AllowedFileTypes { get; set; }

		public NSUrl Url { get; private set; }

		public void BeginSheet (NSWindow window, Action<nint> onComplete)
		{
			var path = Environment.GetEnvironmentVariable (PathVariable);
			Url = string.IsNullOrEmpty (path) ? null : new NSUrl (path);
			onComplete (Url == null ? 0 : 1);
		}
	}

	/// <summary>An open panel: BeginSheet answers with the path DYMO_OPEN_PANEL_PATH names, or cancels.</summary>
	public partial class NSOpenPanel : NSSavePanel
	{
		protected override string PathVariable => "DYMO_OPEN_PANEL_PATH";

		public virtual bool CanChooseFiles { get; set; } = true;

		public virtual bool CanChooseDirectories { get; set; }
	}

	public partial class NSWorkspace : NSObject
	{
		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace ();

		/// <summary>The host would open the URL in its browser: the stand-in prints one line.</summary>
		public bool OpenUrl (NSUrl url)
		{
			Console.WriteLine ($"Opened URL: {url}");
			return true;
		}
	}

	/// <summary>The general pasteboard in memory: the written objects, read back as copies made through keyed archiving.</summary>
	public partial class NSPasteboard : NSObject
	{
		readonly List<NSObject> _items = new List<NSObject> ();

		public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard ();

		public NSObject [] PasteboardItems => _items.ToArray ();

		public nint ClearContents ()
		{
			_items.Clear ();
			return 0;
		}

		public bool WriteObjects (INSPasteboardWriting [] objects)
		{
			_items.AddRange (objects.Cast<NSObject> ());
			return true;
		}

		public bool CanReadObjectForClasses (Class [] classArray, NSDictionary options) => Matching (classArray).Any ();

		public NSObject [] ReadObjectsForClasses (Class [] classArray, NSDictionary options) =>
			Matching (classArray).Select (o => o is INSCoding ? ((NSKeyedArchiver.Archive)NSKeyedArchiver.ArchivedDataWithRootObject (o)).Unarchive () : o).ToArray ();

		IEnumerable<NSObject> Matching (Class [] classes) => _items.Where (o => classes.Any (c => c.Matches (o)));
	}

	public partial interface INSPasteboardWriting
	{
	}

	public partial interface INSPasteboardReading
	{
	}

	public partial class NSPrinter : NSObject
	{
		/// <summary>The system's print queues: the files of ~/Library/Printers/Queues (the stand-in makequeues tool makes them).</summary>
		public static string [] PrinterNames
		{
			get {
				var folder = System.IO.Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), "Library", "Printers", "Queues");
				return System.IO.Directory.Exists (folder) ? System.IO.Directory.GetFiles (folder).Select (System.IO.Path.GetFileName).OrderBy (n => n).ToArray () : new string [0];
			}
		}
	}

	public partial class NSTextInputContext : NSObject
	{
		public static NSTextInputContext CurrentInputContext { get; } = new NSTextInputContext ();

		public string SelectedKeyboardInputSource => "com.apple.keylayout.US";
	}

	public partial interface INSDraggingSource
	{
	}

	public partial class NSDraggingSession : NSObject
	{
	}

	public partial class NSDraggingItem : NSObject
	{
	}
}
