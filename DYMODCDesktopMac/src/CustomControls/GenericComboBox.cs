/*
 * A pop-up button that shows a typed list of items, each drawn by a view-generator function, and
 * tracks which item is selected. SetDataSource or Items plus RefreshComboBox rebuild the menu,
 * with one ComboMenuItem per item recorded in _menuItemMappings. Choosing a menu item or assigning
 * SelectedItem goes through MenuSelected. That call moves the check mark, puts a fresh copy of the
 * item's view into the ComboButtonView, and raises both change events once. ComboMenuItem and
 * ComboMenuItemView supply each row's content view and check image, and ComboButtonView holds the
 * view of the current selection.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using Foundation;
using ObjCRuntime;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	public class GenericComboBox<T> : BasePopUpButton, IPropertyChangedNotification
	{
		private T _selectedItem;
		private IList<T> _items;

		public event EventHandler SelectedItemChanged;

		public event EventHandler OnValueChanged;

		public T SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				// Only a real change raises SelectedItemChanged and OnValueChanged; assigning the
				// same item again just re-checks it in the menu.
				if (!CompareItems(value, _selectedItem))
				{
					_selectedItem = value;

					SelectedItemChanged?.Invoke(this, EventArgs.Empty);
					OnValueChanged?.Invoke(this, EventArgs.Empty);

					// MenuSelected assigns SelectedItem again with the value just stored, so that
					// inner assignment takes the equal branch and the recursion stops after one
					// level. An item missing from the menu still becomes SelectedItem, but the
					// button view is not updated.
					MenuSelected(_selectedItem);
				}
				else
				{
					SetCurrentItemAsChecked(value);
				}
			}
		}

		public IList<T> Items
		{
			get
			{
				return _items;
			}
			set
			{
				_items = value;
			}
		}

		public Func<T, NSView> ViewToDisplay { get; set; }

		/// <summary>
		/// Maps each item to its menu row; it is rebuilt by RefreshComboBox and is the lookup used
		/// to check rows.
		/// </summary>
		protected Dictionary<T, ComboMenuItem> _menuItemMappings = new Dictionary<T, ComboMenuItem>();

		public GenericComboBox(CGRect rect) : base(rect)
		{
			LocalInitialize();
		}

		public GenericComboBox(IntPtr handle) : base(handle)
		{
			LocalInitialize();
		}

		[Export("initWithCoder:")]
		public GenericComboBox(NSCoder coder) : base(coder)
		{
			LocalInitialize();
		}
						
		/// <summary>
		/// The display text comes from the property named propDisplayName, read by reflection; an
		/// empty name falls back to ToString. The values are copied into a new list before the menu
		/// is rebuilt.
		/// </summary>
		public void SetDataSource(string propDisplayName, IEnumerable<T> values)
		{
			ViewToDisplay = GeneratePropNameFunction(propDisplayName);
			Items = new List<T>();

			foreach (var value in values)
			{
				Items.Add(value);
			}

			RefreshComboBox();
		}

		public void SetDataSource(Func<T, NSView> generatorfunc, IEnumerable<T> values)
		{
			ViewToDisplay = generatorfunc;
			Items = new List<T>();

			foreach (var value in values)
			{
				Items.Add(value);
			}

			RefreshComboBox();
		}

		public void RefreshComboBox()
		{
			if (Items != null)
			{
				// The mappings and menu are cleared first, so a refresh never keeps rows for items
				// that are no longer in Items. Dictionary.Add throws on duplicate items.
				_menuItemMappings.Clear();
				PopUpMenu.RemoveAllItems();
				foreach (var item in Items)
				{
					var genericView = GenerateViewFromItem(item);
					var menuItem = new ComboMenuItem(genericView, Frame);
					_menuItemMappings.Add(item, menuItem);
					menuItem.OnMenuItemChanged += new EventHandler(OnMenuItemDialogChanged);
					AddMenuItem(menuItem, MenuSelected, item);
				}

				// The selection survives a refresh as long as SelectedItem is set, because a new
				// view is generated for it each time.
				if (SelectedItem != null)
				{
					var combo = GenerateViewFromItem(SelectedItem);
					(ButtonView as ComboButtonView).SelectedItemView = combo;
				}
			}

			ApplyStyleAfterRefreshCombobox();
		}

		public virtual void ApplyStyleAfterRefreshCombobox()
		{

		}

		#region Initializers

		protected void LocalInitialize()
		{
			WantsLayer = true;
			Layer.BorderWidth = 1;
			Layer.BorderColor = NSColor.LightGray.CGColor;
			Layer.BackgroundColor = NSColor.White.CGColor;

			// ButtonView must be created before RefreshComboBox, which casts it to ComboButtonView
			// when an item is selected.
			ButtonView = new ComboButtonView(Frame);

			RefreshComboBox();
		}

		#endregion Initializers

		#region OS Event Handlers

		public override void SetFrameSize(CGSize newSize)
		{
			base.SetFrameSize(newSize);

			if (ButtonView != null)
			{
				ButtonView.Frame = new CGRect(0, 0, newSize.Width, newSize.Height);
			}
		}

		#endregion OS Event Handlers

		#region Combo event handlers

		private void MenuSelected(object payload)
		{
			var itemSel = (T)payload;
			if (itemSel != null && _menuItemMappings.ContainsKey(itemSel))
			{
				var buttonView = (ComboButtonView)ButtonView;

				SetCurrentItemAsChecked(itemSel);
				var combo = GenerateViewFromItem(itemSel);
				buttonView.SelectedItemView = combo;

				SelectedItem = itemSel;
			}
		}

		/// <summary>
		/// Checking is done only when the row is not already checked; then every other row in
		/// PayloadDictionary is unchecked, so at most one check mark shows. Errors are logged, not
		/// rethrown.
		/// </summary>
		private void SetCurrentItemAsChecked(T itemSel)
		{
			try
			{
				if (itemSel != null && _menuItemMappings.ContainsKey(itemSel))
				{
					var checker = _menuItemMappings[itemSel];
					if (!((ComboMenuItemView)checker.View).Checked)
					{
						((ComboMenuItemView)checker.View).Checked = true;
						foreach (ComboMenuItem key in PayloadDictionary.Keys)
						{
							if (key != checker)
							{
								((ComboMenuItemView)key.View).Checked = false;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
                DYMOLog.Error(ex);
			}
		}

		private void OnMenuItemDialogChanged(object sender, EventArgs e)
		{
			TryToPerformwith(new Selector(SELECTOR), (sender as NSMenuItem));
		}

		#endregion Combo event handlers

		#region Utility

		protected NSView GenerateViewFromItem(T item)
		{
			// With no generator set, items are shown by their ToString text.
			var generator = ViewToDisplay ?? GeneratePropNameFunction("");
			return generator(item);
		}

		/// <summary>
		/// Each call of the returned function builds a new read-only, borderless, single-line text
		/// field in 14-point Arial with the Aqua appearance.
		/// </summary>
		private Func<T, NSView> GeneratePropNameFunction(string propName)
		{
			return (t) =>
			{
				var title = GetDisplayText(propName, t);

				var textField = new NSTextField();
				textField.Cell = new VerticallyCenteredTextFieldCell();
				textField.Cell.Wraps = false;
				textField.Cell.TruncatesLastVisibleLine = true;
				var objectValue = new NSMutableAttributedString(title);
				var rangeTitle = new NSRange(0, title.Length);
				objectValue.BeginEditing();
				objectValue.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("Arial", 14.0f), rangeTitle);
				objectValue.EndEditing();
				textField.AttributedStringValue = objectValue;

				textField.TextColor = UIColors.TextColor;
				textField.Editable = false;
				textField.DrawsBackground = false;
				textField.Selectable = false;
				textField.Bordered = false;
				textField.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);

				return textField;
			};
		}

		private string GetDisplayText(string propName, T item)
		{
			if (item != null)
			{
				if (string.IsNullOrEmpty(propName))
				{
					return item.ToString();
				}
				else
				{
					// The named property must exist on the item's runtime type and return a
					// non-null value.
					return item.GetType().GetProperty(propName).GetValue(item, null).ToString();
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Two nulls count as equal; otherwise Equals on the first item decides.
		/// </summary>
		private bool CompareItems(T item1, T item2)
		{
			if (item1 == null && item2 == null)
				return true;

			if (item1 == null && item2 != null)
				return false;

			if (item1 != null && item2 == null)
				return false;

			return item1.Equals(item2);
		}

		#endregion Utility
	}

	/// <summary>
	/// Hosts the selected item's view inside the chevron button, replacing any previous view.
	/// </summary>
	class ComboButtonView : BaseChevronButtonView
	{
		private NSView _selectedItemView;

		public NSView SelectedItemView
		{
			get
			{
				return _selectedItemView;
			}
			set
			{
				if (_selectedItemView != null)
				{
					_selectedItemView.RemoveFromSuperview();
				}

				_selectedItemView = value;

				if (_selectedItemView != null)
				{
					// The view starts 5 points in and is 30 points narrower than the button: a
					// 200-point button gives a 170-point view ending at x = 175, which leaves the
					// right edge free.
					var width = Frame.Width - 30;
					var pointCenter = new CGPoint(5, 0);
					var size = new CGSize(width, Frame.Height);
					var rect = new CGRect(pointCenter, size);

					_selectedItemView.Frame = rect;
					AddSubview(_selectedItemView);
				}
			}
		}

		public ComboButtonView(CGRect frame) : base(frame)
		{

		}

		public override void SetFrameSize(CGSize newSize)
		{
			base.SetFrameSize(newSize);

			// Item slection frame update
			if (SelectedItemView != null)
			{
				var width = Frame.Width - 30;
				var pointCenter = new CGPoint(5, 0);
				var size = new CGSize(width, Frame.Height);
				var rect = new CGRect(pointCenter, size);

				SelectedItemView.Frame = rect;
			}
		}
	}

	public class ComboMenuItem : NSMenuItem, ISelectableMenuItem
	{

		public ComboMenuItem(NSView content)
		{
			View = new ComboMenuItemView(content, this);
			((ComboMenuItemView)View).Clicked += MenuItem_Clicked;
		}

		public ComboMenuItem(NSView content, CGRect frame)
		{
			View = new ComboMenuItemView(content, this, frame);
			((ComboMenuItemView)View).Clicked += MenuItem_Clicked;
		}

		/// <summary>
		/// The standard target/action is tried first; only when no target handles it is
		/// OnMenuItemChanged raised. The menu is closed in both cases.
		/// </summary>
		private void MenuItem_Clicked(object sender, EventArgs e)
		{
			//try to perform the generic action
			var actionSuccess = NSApplication.SharedApplication.SendAction(Action, Target, this);

			if (!actionSuccess)
			{
				//if that failed then perform the custom action
				OnMenuItemChanged?.Invoke(this, EventArgs.Empty);
			}

			Menu.CancelTracking();
		}

		public event EventHandler OnMenuItemChanged;

	}

	public class ComboMenuItemView : BaseSelectableMenuItemView
	{
		private NSView _contentView;
		private bool _checked;

		public ComboMenuItemView(IntPtr ptr) : base(ptr)
		{
		}

		public ComboMenuItemView(NSView view, ComboMenuItem menuItem) : base(menuItem)
		{
			_contentView = view;
            LayoutControls();
		}

		public ComboMenuItemView(NSView view, ComboMenuItem menuItem, CGRect frame) : base(menuItem, frame)
		{
			_contentView = view;
            LayoutControls();
		}

        /// <summary>
        /// Uses the same geometry as ComboButtonView: with a 200-point row, the content is 170 wide
        /// at x = 5 and the 14×14 check image sits at x = 175, y = 8.
        /// </summary>
        protected void LayoutControls()
        {
			_contentView.Frame = new CGRect(5, 0, Frame.Width - 30, Frame.Height);
			AddSubview(_contentView);

			CheckView = new NSImageView(new CGRect(Frame.Width - 25, 8, 14, 14));
			CheckView.Hidden = true;
			CheckView.Image = NSImage.ImageNamed("check");
			AddSubview(CheckView);
        }

		private NSImageView CheckView { get; set; }

		/// <summary>
		/// The check image is shown only while Checked is true.
		/// </summary>
		public bool Checked
		{
			get
            {
                return _checked;
            }
            set
            {
                _checked = value;
				CheckView.Hidden = !Checked;
            }
		}
	}

}
