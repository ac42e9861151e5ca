/*
 * An NSBox-based view for a custom menu item that highlights itself while hovered or pressed and
 * raises Clicked on a single click. UpdateTrackingAreas supplies the enter, exit and move events.
 * Those handlers, and the MouseOver setter, swap FillColor between NotSelectedColor and
 * SelectedColor. On the first mouse move, the view takes MouseOver and clears it on sibling items
 * in the same menu. Subclasses can override both colors and OnClicked.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	public abstract class BaseSelectableMenuItemView : NSBox
	{
		/// <summary>
		/// Kept so the old area can be removed before a new one is added.
		/// </summary>
		private NSTrackingArea _trackingArea { get; set; }
		/// <summary>
		/// Backing field for MouseOver; the property setter keeps FillColor in step with it.
		/// </summary>
		private bool _mouseOver;

		public BaseSelectableMenuItemView(IntPtr handle) : base(handle)
		{
			FrameRect = Frame;
			Initialize();
		}

		public BaseSelectableMenuItemView(CGRect frameRect) : base(frameRect)
		{
			FrameRect = frameRect;
			Initialize();
		}

		/// <summary>
		/// MouseMoved walks MenuItem.Menu.Items, so hover syncing depends on a menu item set here.
		/// The default size is 200 by 30.
		/// </summary>
		public BaseSelectableMenuItemView(NSMenuItem menuItem)
		{
			MenuItem = menuItem;
			FrameRect = new CGRect(new CGPoint(), new CGSize(200, 30));
			Initialize();
		}

		public BaseSelectableMenuItemView(NSMenuItem menuItem, CGRect frame)
		{
			MenuItem = menuItem;
			FrameRect = frame;
			Initialize();
		}

		/// <summary>
		/// FrameRect must be assigned first. The borderless, untitled box with zero margins lets
		/// the fill cover the whole frame.
		/// </summary>
		protected void Initialize()
		{
			this.Frame = FrameRect;
			BoxType = NSBoxType.Custom;
			BorderType = NSBorderType.NoBorder;
			TitlePosition = NSTitlePosition.NoTitle;
			FillColor = NotSelectedColor;
			ContentViewMargins = new CGSize();
		}

		protected virtual NSColor NotSelectedColor
		{
			get { return UIColors.UIMain; }
		}

		protected virtual NSColor SelectedColor
		{
			get { return UIColors.UIDetailColor; }
		}

		protected NSMenuItem MenuItem { get; set; }

		protected CGRect FrameRect { get; set; }

		#region NSView methods

		public override void MouseDown(NSEvent theEvent)
		{
			FillColor = SelectedColor;
			base.MouseDown(theEvent);
		}

		public override void MouseUp(NSEvent theEvent)
		{
			FillColor = NotSelectedColor;
			base.MouseUp(theEvent);

			// Limiting to a click count of 1 keeps the later clicks of a double-click from firing
			// Clicked again.
			if (theEvent.ClickCount == 1)
				OnClicked();
		}

		public override void MouseMoved(NSEvent theEvent)
		{
			base.MouseMoved(theEvent);

			if (MouseOver == false)
			{
				MouseOver = true;
				foreach (NSMenuItem m in MenuItem.Menu.Items)
				{
					if (m is ISelectableMenuItem && m.View != this)
					{
						BaseSelectableMenuItemView selectableView = (BaseSelectableMenuItemView)m.View;
							if (selectableView != null && selectableView.MouseOver == true)
							{
								selectableView.MouseOver = false;
							}
					}
				}
			}
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);
			FillColor = SelectedColor;
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);
			FillColor = NotSelectedColor;
		}

		public override void UpdateTrackingAreas()
		{
			if (_trackingArea != null)
			{
				this.RemoveTrackingArea(_trackingArea);
			}

			// Rebuilt from the current Bounds each time AppKit asks. ActiveAlways delivers events
			// whether or not the app is active.
			_trackingArea = new NSTrackingArea(this.Bounds, NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.ActiveInActiveApp | NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved, this, null);
			this.AddTrackingArea(_trackingArea);
		}

		#endregion

		public event EventHandler Clicked;

		protected virtual void OnClicked()
		{
			if (Clicked != null)
				Clicked(this, EventArgs.Empty);
		}

		/// <summary>
		/// Unchanged values are ignored, so FillColor is reassigned only on a real change.
		/// </summary>
		public bool MouseOver { get { return _mouseOver; } set { if (value != _mouseOver) { _mouseOver = value; if (MouseOver == true) { FillColor = SelectedColor; } else { FillColor = NotSelectedColor; } } } }

	}
}
