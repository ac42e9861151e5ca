// Stand-in for nib loading of the macOS SDK: NSNib, the nib-name and coder constructors of the controllers, and
// NSBundle.LoadNibNamed (Foundation/NSBundle.Nib.cs). There are no nib files: loading a nib gives every [Outlet]
// property of its owner a new instance of its declared type (views join the owner's view), then calls the owner's
// AwakeFromNib. An owner that has a View but is neither a view nor a controller (a menu item) gets the nib's view:
// the class registered as the nib name followed by "View" where there is one.
using System;
using Foundation;

namespace AppKit
{
	public partial class NSNib : NSObject
	{
		public NSNib (string nibName, NSBundle bundle)
		{
			NibName = nibName;
		}

		internal string NibName { get; }

		/// <summary>Makes the nib's owner object (a collection view item): the class registered as the nib name; a
		/// storyboard of the nib's name, where there is one, connects its view's outlets and actions.</summary>
		internal NSObject Instantiate ()
		{
			var owner = (NSObject)RegisteredTypes.Create (RegisteredTypes.Find (NibName) ?? throw new TypeLoadException ("No class registered as " + NibName));
			if (owner is NSViewController controller)
				controller.Scene = NibLoader.NibScene (NibName);
			return owner;
		}
	}

	public partial class NSViewController
	{
		public NSViewController (string nibNameOrNull, NSBundle nibBundleOrNull) { }
		public NSViewController (NSCoder coder) { }
	}

	public partial class NSWindowController
	{
		public NSWindowController (string windowNibName, NSObject owner)
		{
			Window = new NSWindow ();
		}

		public NSWindowController (NSCoder coder) { }
	}

	public partial class NSCollectionViewItem : NSViewController
	{
		public NSCollectionViewItem () { }
		public NSCollectionViewItem (IntPtr handle) : base (handle) { }
		public NSCollectionViewItem (string nibNameOrNull, NSBundle nibBundleOrNull) : base (nibNameOrNull, nibBundleOrNull) { }
		public NSCollectionViewItem (NSCoder coder) : base (coder) { }
	}
}
