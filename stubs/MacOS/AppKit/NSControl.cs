// Stand-in for AppKit.NSControl, NSButton, NSTextField and NSProgressIndicator of the macOS SDK. The host's input side:
// PerformClick is how a run clicks a button; the control raises Activated and sends its action to its target.
using System;
using System.Linq;
using System.Reflection;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public partial class NSControl : NSView
	{
		public NSControl () { }
		public NSControl (IntPtr handle) : base (handle) { }

		public virtual bool Enabled { get; set; } = true;

		public virtual string StringValue { get; set; } = "";

		public virtual NSObject Target { get; set; }

		public virtual Selector Action { get; set; }

		public event EventHandler Activated;

		protected void OnActivated ()
		{
			Activated?.Invoke (this, EventArgs.Empty);
			if (Action != null)
				SendAction (Action, Target);
		}

		/// <summary>Calls the target's method whose [Action] or [Export] selector is the action's name.</summary>
		public virtual bool SendAction (Selector action, NSObject target)
		{
			if (target == null || action == null)
				return false;
			for (var type = target.GetType (); type != null; type = type.BaseType) {
				var method = type.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (m => m.GetCustomAttribute<ActionAttribute> ()?.Selector == action.Name
						|| m.GetCustomAttribute<ExportAttribute> ()?.Selector == action.Name);
				if (method != null) {
					var parameters = method.GetParameters ();
					method.Invoke (target, parameters.Length == 1 ? new object [] { parameters [0].ParameterType.IsInstanceOfType (this) ? this : null } : null);
					return true;
				}
			}
			return false;
		}
	}

	public partial class NSButton : NSControl
	{
		public NSButton () { }
		public NSButton (IntPtr handle) : base (handle) { }

		public virtual string Title { get; set; } = "";

		/// <summary>A click: does nothing while the button is disabled.</summary>
		public virtual void PerformClick (NSObject sender)
		{
			if (!Enabled)
				return;
			OnClicking ();
			OnActivated ();
		}

		/// <summary>What a click does to the button itself before it is reported (a switch flips its state).</summary>
		partial void OnClicking ();
	}

	public partial class NSTextField : NSControl
	{
		public NSTextField () { }
		public NSTextField (IntPtr handle) : base (handle) { }
	}

	public partial class NSProgressIndicator : NSView
	{
		public NSProgressIndicator () { }
		public NSProgressIndicator (IntPtr handle) : base (handle) { }

		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; } = 100;
		public virtual double DoubleValue { get; set; }
	}
}
