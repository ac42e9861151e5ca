// Stand-in for AppKit.NSStoryboardSegue and the child-controller and segue members of NSViewController of the macOS
// SDK: an embed segue makes its destination a child of its source.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public partial class NSStoryboardSegue : NSObject
	{
		public NSStoryboardSegue (string identifier, NSObject sourceController, NSObject destinationController)
		{
			Identifier = identifier;
			SourceController = sourceController;
			DestinationController = destinationController;
		}

		public string Identifier { get; }

		public NSObject SourceController { get; }

		public NSObject DestinationController { get; }

		public virtual void Perform ()
		{
			((NSViewController)SourceController).AddChildViewController ((NSViewController)DestinationController);
		}
	}

	public partial class NSViewController
	{
		readonly List<NSViewController> _childViewControllers = new List<NSViewController> ();

		public NSViewController ParentViewController { get; private set; }

		public NSViewController [] ChildViewControllers => _childViewControllers.ToArray ();

		public virtual void AddChildViewController (NSViewController childViewController)
		{
			childViewController.RemoveFromParentViewController ();
			_childViewControllers.Add (childViewController);
			childViewController.ParentViewController = this;
		}

		public virtual void RemoveFromParentViewController ()
		{
			ParentViewController?._childViewControllers.Remove (this);
			ParentViewController = null;
		}

		public virtual void PrepareForSegue (NSStoryboardSegue segue, NSObject sender) { }

		public virtual bool ShouldPerformSegue (string identifier, NSObject sender) => true;
	}
}
