// Stand-in for AppKit.NSResponder, NSView and NSViewController of the macOS SDK. A controller's View loads on first
// access: its outlets are filled (from its storyboard scene, or as a nib does), AwakeFromNib runs, its scene's embed
// segues are performed, then ViewDidLoad; showing its window calls ViewWillAppear and ViewDidAppear, as does adding
// its view (or a view holding it) to a view of a shown window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CoreAnimation;
using Foundation;

namespace AppKit
{
	public partial class NSResponder : NSObject
	{
		public NSResponder () { }
		public NSResponder (IntPtr handle) : base (handle) { }

		public virtual void AwakeFromNib () { }
	}

	public partial class NSView : NSResponder
	{
		readonly List<NSView> _subviews = new List<NSView> ();
		NSWindow _window;
		bool _wantsLayer;
		CALayer _layer;

		public NSView () { }
		public NSView (IntPtr handle) : base (handle) { }

		public virtual bool WantsLayer {
			get => _wantsLayer;
			set {
				_wantsLayer = value;
				if (value && Layer == null)
					Layer = new CALayer ();
			}
		}

		/// <summary>As on the host, a view in a window is layer-backed: it has a layer whether or not it wants one.</summary>
		public virtual CALayer Layer {
			get => _layer ?? (Window != null ? _layer = new CALayer () : null);
			set => _layer = value;
		}

		public virtual bool Hidden { get; set; }

		public NSView Superview { get; private set; }

		public NSView [] Subviews {
			get => _subviews.ToArray ();
			set {
				foreach (var view in Subviews)
					view.RemoveFromSuperview ();
				foreach (var view in value)
					AddSubview (view);
			}
		}

		public NSWindow Window {
			get => _window ?? Superview?.Window;
			internal set => _window = value;
		}

		/// <summary>The controller whose view this is.</summary>
		internal NSViewController ViewController { get; set; }

		public virtual void AddSubview (NSView view)
		{
			bool shown = view.Window?.IsVisible == true;
			view.Superview?._subviews.Remove (view);
			view.Superview = this;
			_subviews.Add (view);
			if (shown || Window?.IsVisible != true)
				return;
			var controllers = view.Controllers ().ToList ();
			controllers.ForEach (c => c.ViewWillAppear ());
			controllers.ForEach (c => c.ViewDidAppear ());
		}

		/// <summary>The controllers of this view and of the views in it.</summary>
		IEnumerable<NSViewController> Controllers () =>
			(ViewController == null ? new NSViewController [0] : new [] { ViewController }).Concat (_subviews.SelectMany (v => v.Controllers ()));

		public virtual void RemoveFromSuperview ()
		{
			Superview?._subviews.Remove (this);
			Superview = null;
		}
	}

	public partial class NSViewController : NSResponder
	{
		NSView _view;

		public NSViewController () { }
		public NSViewController (IntPtr handle) : base (handle) { }

		/// <summary>The storyboard that made this controller, and its scene element there.</summary>
		public NSStoryboard Storyboard { get; internal set; }
		internal XElement Scene { get; set; }

		public virtual string Title { get; set; }

		public virtual NSObject RepresentedObject { get; set; }

		public bool ViewLoaded => _view != null;

		public virtual NSView View {
			get {
				if (_view == null) {
					LoadView ();
					ViewDidLoad ();
				}
				return _view;
			}
			set {
				_view = value;
				if (value != null)
					value.ViewController = this;
			}
		}

		public virtual void LoadView ()
		{
			_view = new NSView { ViewController = this };
			if ((string)Scene?.Descendants ("view").FirstOrDefault ()?.Attribute ("wantsLayer") == "YES")
				_view.WantsLayer = true;
			NibLoader.Connect (this, _view, Scene);
			AwakeFromNib ();
			if (Scene != null)
				Storyboard?.EmbedSegues (this);
		}

		public virtual void ViewDidLoad () { }
		public virtual void ViewWillAppear () { }
		public virtual void ViewDidAppear () { }
		public virtual void ViewWillDisappear () { }
		public virtual void ViewDidDisappear () { }
	}
}
