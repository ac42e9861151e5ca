// Stand-in for the AppKit views of the macOS SDK that the desktop app's UI uses (NSView geometry and the plain views:
// NSBox, NSImageView, NSStackView, NSScrollView, NSClipView, NSTextView), with NSLayoutConstraint, NSTrackingArea,
// NSEdgeInsets and the gesture recognizers. Frames and values are kept; nothing is drawn.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public partial class NSView
	{
		readonly List<NSGestureRecognizer> _gestureRecognizers = new List<NSGestureRecognizer> ();

		public NSView (CGRect frameRect) { _frame = frameRect; }
		public NSView (NSCoder coder) { }

		public virtual void SetFrameSize (CGSize newSize)
		{
			_frame.Size = newSize;
		}

		public virtual void SetFrameOrigin (CGPoint newOrigin)
		{
			Frame = new CGRect (newOrigin, Frame.Size);
		}

		public virtual bool NeedsDisplay { get; set; }

		public void SetNeedsDisplay () => NeedsDisplay = true;

		public virtual bool IsFlipped => false;

		public virtual CGSize IntrinsicContentSize => new CGSize (-1, -1);

		public virtual void InvalidateIntrinsicContentSize () { }

		public virtual NSViewResizingMask AutoresizingMask { get; set; }

		public virtual bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;

		public NSLayoutDimension WidthAnchor { get; } = new NSLayoutDimension ();

		public NSLayoutDimension HeightAnchor { get; } = new NSLayoutDimension ();

		public virtual string ToolTip { get; set; }

		public virtual string Identifier { get; set; }

		public virtual nint Tag { get; set; }

		public virtual NSAppearance Appearance { get; set; }

		public virtual NSShadow Shadow { get; set; }

		public virtual NSFocusRingType FocusRingType { get; set; }

		public virtual NSViewLayerContentsRedrawPolicy LayerContentsRedrawPolicy { get; set; }

		public virtual void DrawRect (CGRect dirtyRect) { }

		public virtual void UpdateTrackingAreas () { }

		public virtual void AddTrackingArea (NSTrackingArea trackingArea) { }

		public virtual void RemoveTrackingArea (NSTrackingArea trackingArea) { }

		public NSGestureRecognizer [] GestureRecognizers => _gestureRecognizers.ToArray ();

		public virtual void AddGestureRecognizer (NSGestureRecognizer gestureRecognizer)
		{
			gestureRecognizer.View = this;
			_gestureRecognizers.Add (gestureRecognizer);
		}

		public virtual NSView HitTest (CGPoint aPoint) => Frame.Contains (aPoint) ? this : null;

		public virtual NSDraggingSession BeginDraggingSession (NSDraggingItem [] items, NSEvent evnt, INSDraggingSource source) => new NSDraggingSession ();

		/// <summary>The view's origin in its window: the frame origins of it and its superviews added up.</summary>
		CGPoint OriginInWindow ()
		{
			nfloat x = 0, y = 0;
			for (var view = this; view != null; view = view.Superview) {
				x += view.Frame.X;
				y += view.Frame.Y;
			}
			return new CGPoint (x, y);
		}

		public CGPoint ConvertPointToView (CGPoint aPoint, NSView aView)
		{
			var from = OriginInWindow ();
			var to = aView?.OriginInWindow () ?? CGPoint.Empty;
			return new CGPoint (aPoint.X + from.X - to.X, aPoint.Y + from.Y - to.Y);
		}

		public CGPoint ConvertPointFromView (CGPoint aPoint, NSView aView) => aView == null
			? ConvertPointFromWindow (aPoint)
			: aView.ConvertPointToView (aPoint, this);

		CGPoint ConvertPointFromWindow (CGPoint aPoint)
		{
			var origin = OriginInWindow ();
			return new CGPoint (aPoint.X - origin.X, aPoint.Y - origin.Y);
		}
	}

	public partial class NSBox : NSView
	{
		public NSBox () { }
		public NSBox (IntPtr handle) : base (handle) { }
		public NSBox (CGRect frameRect) : base (frameRect) { }
		public NSBox (NSCoder coder) : base (coder) { }

		public virtual NSBoxType BoxType { get; set; }
		public virtual NSTitlePosition TitlePosition { get; set; }
		public virtual NSBorderType BorderType { get; set; }
		public virtual string Title { get; set; } = "";
		public virtual NSColor BorderColor { get; set; }
		public virtual nfloat BorderWidth { get; set; }
		public virtual NSColor FillColor { get; set; }
		public virtual nfloat CornerRadius { get; set; }
		public virtual CGSize ContentViewMargins { get; set; }

		public virtual NSView ContentView {
			get {
				if (_contentView == null)
					AddSubview (_contentView = new NSView (Bounds));
				return _contentView;
			}
			set {
				_contentView?.RemoveFromSuperview ();
				_contentView = value;
				if (value != null)
					AddSubview (value);
			}
		}
		NSView _contentView;

		/// <summary>As on the host, a view added to a box goes into the box's content view.</summary>
		public override void AddSubview (NSView view)
		{
			if (view == _contentView)
				base.AddSubview (view);
			else
				ContentView.AddSubview (view);
		}
	}

	public partial class NSImageView : NSControl
	{
		public NSImageView () { }
		public NSImageView (IntPtr handle) : base (handle) { }
		public NSImageView (CGRect frameRect) : base (frameRect) { }
		public NSImageView (NSCoder coder) : base (coder) { }

		public virtual NSImage Image { get; set; }
	}

	public partial class NSStackView : NSView
	{
		readonly List<NSView> _views = new List<NSView> ();

		public NSStackView () { }
		public NSStackView (IntPtr handle) : base (handle) { }

		public virtual NSLayoutAttribute Alignment { get; set; }
		public virtual NSUserInterfaceLayoutOrientation Orientation { get; set; }
		public virtual nfloat Spacing { get; set; }

		public NSView [] Views => _views.ToArray ();

		public virtual void AddArrangedSubview (NSView view) => AddView (view, NSStackViewGravity.Leading);

		public virtual void AddView (NSView view, NSStackViewGravity gravity)
		{
			_views.Add (view);
			AddSubview (view);
		}

		public virtual void RemoveView (NSView view)
		{
			_views.Remove (view);
			view.RemoveFromSuperview ();
		}
	}

	public partial class NSScrollView : NSView
	{
		public NSScrollView () { }
		public NSScrollView (IntPtr handle) : base (handle) { }

		public virtual NSClipView ContentView { get; set; } = new NSClipView ();

		public virtual NSView DocumentView { get => ContentView.DocumentView; set => ContentView.DocumentView = value; }
	}

	public partial class NSClipView : NSView
	{
		public NSClipView () { }
		public NSClipView (IntPtr handle) : base (handle) { }
		public NSClipView (CGRect frameRect) : base (frameRect) { }
		public NSClipView (NSCoder coder) : base (coder) { }

		public virtual NSView DocumentView { get; set; }

		public virtual CGRect ConstrainBoundsRect (CGRect proposedBounds) => proposedBounds;
	}

	public partial class NSText : NSView
	{
		public NSText () { }
		public NSText (IntPtr handle) : base (handle) { }

		public virtual NSRange SelectedRange { get; set; }

		/// <summary>The text being edited: the stand-in's field editor edits its field's text.</summary>
		public virtual string Value
		{
			get => (Superview as NSTextField)?.StringValue ?? "";
			set { if (Superview is NSTextField textField) textField.StringValue = value; }
		}
	}

	public partial class NSTextView : NSText
	{
		public NSTextView () { }
		public NSTextView (IntPtr handle) : base (handle) { }

		/// <summary>Inserts at the selection; the stand-in appends to the field being edited.</summary>
		public virtual void InsertText (NSObject insertString)
		{
			if (Superview is NSTextField field)
				field.StringValue += insertString?.ToString ();
		}
	}

	public partial class NSLayoutConstraint : NSObject
	{
		public NSLayoutConstraint () { }
		public NSLayoutConstraint (IntPtr handle) : base (handle) { }

		public virtual nfloat Constant { get; set; }
		public virtual bool Active { get; set; }
	}

	public partial class NSLayoutDimension : NSObject
	{
		public NSLayoutConstraint ConstraintEqualToConstant (nfloat c) => new NSLayoutConstraint { Constant = c };
	}

	public partial class NSTrackingArea : NSObject
	{
		public NSTrackingArea (CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo) { }
	}

	public partial struct NSEdgeInsets
	{
		public NSEdgeInsets (nfloat top, nfloat left, nfloat bottom, nfloat right)
		{
			Top = top; Left = left; Bottom = bottom; Right = right;
		}

		public nfloat Top, Left, Bottom, Right;
	}

	public partial class NSGestureRecognizer : NSObject
	{
		public NSView View { get; internal set; }
	}

	/// <summary>A click recognizer: the host's input side calls Click with the number of clicks made.</summary>
	public partial class NSClickGestureRecognizer : NSGestureRecognizer
	{
		readonly Action _action;

		public NSClickGestureRecognizer (Action action) { _action = action; }

		public virtual nint NumberOfClicksRequired { get; set; } = 1;

		public virtual bool DelaysPrimaryMouseButtonEvents { get; set; } = true;

		/// <summary>The host's input side: clicks on the view; the action runs when the count is the one required.</summary>
		public void Click (nint clickCount)
		{
			if (clickCount == NumberOfClicksRequired)
				_action?.Invoke ();
		}
	}
}
