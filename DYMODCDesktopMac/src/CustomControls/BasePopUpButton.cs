using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	/// <summary>
	/// A button whose face is ButtonView and which opens PopUpMenu, below or above itself, when clicked. An item
	/// added with a handler carries a payload: choosing the item calls the handler with it.
	/// </summary>
	public class BasePopUpButton : NSControl
	{
		protected const string SELECTOR = "popUpMenuItemSelected:";

		public enum EPopUpLocation
		{
			Below,
			Top
		}

		/// <summary>
		/// What choosing a menu item does: the handler, called with the item's data.
		/// </summary>
		public class MenuItemPayload
		{
			public Action<object> Handler { get; set; }

			public object MenuItemData { get; set; }
		}

		private NSView _buttonView;

		public BasePopUpButton(CGRect frameRect) : base(frameRect)
		{
		}

		public BasePopUpButton(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BasePopUpButton(NSCoder coder) : base(coder)
		{
		}

		public NSMenu PopUpMenu { get; } = new NSMenu();

		public Dictionary<NSMenuItem, MenuItemPayload> PayloadDictionary { get; } = new Dictionary<NSMenuItem, MenuItemPayload>();

		public EPopUpLocation PopUpLocation { get; set; }

		/// <summary>
		/// While true, a click does not open the menu.
		/// </summary>
		public bool DisablePopUpMenu { get; set; }

		/// <summary>
		/// The button's face, filling the button.
		/// </summary>
		public NSView ButtonView
		{
			get => _buttonView;
			set
			{
				_buttonView?.RemoveFromSuperview();
				_buttonView = value;
				if (value != null)
				{
					AddSubview(value);
				}
			}
		}

		public override bool Enabled
		{
			get => base.Enabled;
			set
			{
				base.Enabled = value;
				if (ButtonView is ISupportsEnabled view)
				{
					view.Enabled = value;
				}
			}
		}

		protected void AddMenuItem(NSMenuItem item)
		{
			PopUpMenu.AddItem(item);
		}

		protected void AddMenuItem(NSMenuItem item, Action<object> handler, object payload)
		{
			PayloadDictionary[item] = new MenuItemPayload { Handler = handler, MenuItemData = payload };
			item.Target = this;
			item.Action = new Selector(SELECTOR);
			PopUpMenu.AddItem(item);
		}

		[Export(SELECTOR)]
		private void PopUpMenuItemSelected(NSObject sender)
		{
			if (sender is NSMenuItem item && PayloadDictionary.TryGetValue(item, out var payload))
			{
				payload.Handler?.Invoke(payload.MenuItemData);
			}
		}

		/// <summary>
		/// A click opens the menu at the button's edge that PopUpLocation names.
		/// </summary>
		public override void MouseDown(NSEvent theEvent)
		{
			if (!Enabled || DisablePopUpMenu)
			{
				return;
			}

			PopupVisibilityChanged(true);
			var location = PopUpLocation == EPopUpLocation.Top ? new CGPoint(0, Bounds.Height) : new CGPoint(0, 0);
			PopUpMenu.PopUpMenu(null, location, this);
			PopupVisibilityChanged(false);
		}

		protected virtual void PopupVisibilityChanged(bool isOpen)
		{
			if (ButtonView is IViewSupportsChevron chevron)
			{
				chevron.PopupVisible = isOpen;
			}
		}
	}
}
