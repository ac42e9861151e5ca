// Part of the macOS stand-in's nib loading (see AppKit/NSNib.cs): NSBundle.LoadNibNamed, and the NSCoder and NSArray
// types its callers name.
using System;
using System.Reflection;

namespace Foundation
{
	public partial class NSCoder : NSObject
	{
	}

	public partial class NSArray : NSObject
	{
	}

	public partial class NSBundle
	{
		public bool LoadNibNamed (string nibName, NSObject owner, out NSArray topLevelObjects)
		{
			var root = owner as AppKit.NSView;
			var view = owner is AppKit.NSView || owner is AppKit.NSViewController ? null : owner.GetType ().GetProperty ("View", BindingFlags.Instance | BindingFlags.Public);
			if (view != null && view.CanWrite && typeof (AppKit.NSView).IsAssignableFrom (view.PropertyType)) {
				root = (AppKit.NSView)view.GetValue (owner);
				if (root == null) {
					var type = RegisteredTypes.Find (nibName + "View");
					root = (AppKit.NSView)RegisteredTypes.Create (type != null && view.PropertyType.IsAssignableFrom (type) ? type : view.PropertyType);
					view.SetValue (owner, root);
				}
			}
			AppKit.NibLoader.Connect (owner, root, AppKit.NibLoader.NibScene (nibName));
			(owner as AppKit.NSResponder)?.AwakeFromNib ();
			topLevelObjects = new NSArray ();
			return true;
		}
	}
}
