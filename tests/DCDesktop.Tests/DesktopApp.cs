using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Resources.Localization;
using Foundation;
using Xunit;

namespace DCDesktop.Tests
{
	/// <summary>The desktop app started through its Main (and so its AppDelegate), as a user runs it, and the user's
	/// clicks and waits, shared by the desktop app tests.</summary>
	static class DesktopApp
	{
		/// <summary>Points HOME at a new folder of the test's own holding a Documents folder.</summary>
		public static string NewHome ()
		{
			var home = Path.Combine (Path.GetTempPath (), "dcdesktop-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (Path.Combine (home, "Documents"));
			Environment.SetEnvironmentVariable ("HOME", home);
			return home;
		}

		/// <summary>Runs the app's Main on a new thread. The views and controllers of the apps run before it in this
		/// test process first stop listening to the app's events, as they would with their process ended (else each
		/// of them would open its own copy of every dialog).</summary>
		public static Thread Launch ()
		{
			var events = ServiceLocator.Instance.CreateTypeFromInterface<IDYMOEventService> ();
			var all = (IDictionary)events.GetType ().GetField ("_events", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (events);
			foreach (var e in all.Values) {
				var type = e.GetType ();
				while (type.GetField ("_subscriptions", BindingFlags.Instance | BindingFlags.NonPublic) == null)
					type = type.BaseType;
				var subscriptions = (IList)type.GetField ("_subscriptions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (e);
				lock (subscriptions)
					foreach (var subscription in subscriptions.Cast<object> ().ToList ())
						if (((Delegate)subscription.GetType ().GetField ("Action").GetValue (subscription)).Target is NSResponder)
							subscriptions.Remove (subscription);
			}
			var thread = new Thread (() => typeof (AppDelegate).Assembly.EntryPoint.Invoke (null, new object [] { new string [0] }));
			thread.Start ();
			return thread;
		}

		/// <summary>Starts the app in a new home (or again in the same one) and waits for its window to become the key window and its run loop to go.</summary>
		public static Thread Start (out NSWindow window, bool newHome = true)
		{
			if (newHome)
				NewHome ();
			var before = NSApplication.SharedApplication.KeyWindow;
			var thread = Launch ();
			var waited = 0;
			while (((window = NSApplication.SharedApplication.KeyWindow) == before || window == null || !MainThread.IsRunning) && waited++ < 200)
				Thread.Sleep (50);
			Assert.NotNull (window);
			return thread;
		}

		public static T WaitFor<T> (Func<T> find, int seconds = 5) where T : class
		{
			T found;
			var waited = 0;
			while ((found = find ()) == null && waited++ < seconds * 20)
				Thread.Sleep (50);
			return found;
		}

		/// <summary>Quits through the close button, answering Don't save if the label changed (the label service
		/// keeps the label of an app started before in the same test process).</summary>
		public static void Quit (Thread thread, NSWindow window)
		{
			MainThread.Invoke (() => window.PerformClose (null));
			if (!thread.Join (500)) {
				var dialog = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as YesNoCancelMessageBoxViewController);
				MainThread.Invoke (() => dialog.View.Subviews.OfType<DYMOButton> ().Single (b => b.Text == DialogLoc.DontSave).PerformClick (null));
			}
			Assert.True (thread.Join (5000));
		}

		/// <summary>A click: on a top bar button the pointer enters it first; a button is pressed, any other view
		/// gets the mouse button going up over it.</summary>
		public static void Click (NSView view) => MainThread.Invoke (() => {
			if (view is TopPanelButtonControl top)
				top.MouseEntered (new NSEvent (NSEventType.LeftMouseDown, default, 1));
			if (view is NSButton button)
				button.PerformClick (null);
			else
				view.MouseUp (new NSEvent (NSEventType.LeftMouseUp, default, 1));
		});

		/// <summary>The mouse pressed on the view at a point of the window, dragged to another (where it differs) and let
		/// go there.</summary>
		public static void MouseDrag (NSView view, CoreGraphics.CGPoint at, CoreGraphics.CGPoint to) => MainThread.Invoke (() => {
			view.MouseDown (new NSEvent (NSEventType.LeftMouseDown, at, 1));
			if (to != at)
				view.MouseDragged (new NSEvent (NSEventType.LeftMouseDown, to, 1));
			view.MouseUp (new NSEvent (NSEventType.LeftMouseUp, to, 1));
		});

		/// <summary>The top bar button showing the text.</summary>
		public static TopPanelButtonControl TopBarButton (MainViewController main, string text) =>
			main.View.Subviews.OfType<TopPanelButtonControl> ().Single (b => b.StringValue == text);

		/// <summary>The page or pane that a controller's page switcher shows.</summary>
		public static NSViewController ShownPage (NSViewController controller) =>
			controller.ChildViewControllers.OfType<ViewSwapController> ().Single ().CurrentViewController;

		/// <summary>A menu item chosen: it sends its action.</summary>
		public static void Choose (NSMenuItem item) => MainThread.Invoke (() => NSApplication.SharedApplication.SendAction (item.Action, item.Target, item));

		/// <summary>The user chooses an object kind in the design page's add button menu.</summary>
		public static void AddObject (LabelDesignViewController page, string kind) =>
			Choose (Outlet<AddButton> (page.ChildViewControllers.OfType<ActionBarViewController> ().Single (), "_addButton").PopUpMenu.Items.Single (i => i.Title == kind));

		/// <summary>The pane that the design page's object properties panel shows.</summary>
		public static NSViewController PropertyPane (LabelDesignViewController page) =>
			ShownPage (page.ChildViewControllers.OfType<LabelObjectPropertiesViewController> ().Single ());

		/// <summary>A private outlet of a controller or view.</summary>
		public static T Outlet<T> (object owner, string name) =>
			(T)owner.GetType ().GetProperty (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (owner);
	}
}
