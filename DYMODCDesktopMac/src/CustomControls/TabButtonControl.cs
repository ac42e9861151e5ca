/*
 * A button used as one tab in a group, showing an image and optional centred text. Hover and click
 * states are tracked in mouseEvent and drawn as thin edge lines in DrawRect. Selecting a tab
 * through IsSelected first deselects every other selected tab in the array given to SetTabButton,
 * then applies the selected fill and, if one exists, the image with the "-selected" suffix.
 * Deselecting restores the normal style through UpdateButtonStyle.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common;
using DYMO.DCDesktop.Mac.Styles;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register("TabButtonControl")]
	public class TabButtonControl : NSButton
	{
		public enum MouseEventEnum
		{
			Entered,
			Exited,
			Down
		}

		/// <summary>
		/// Holds the last mouse event; DrawRect uses it to pick which edges to draw when the tab is
		/// not selected.
		/// </summary>
		private MouseEventEnum mouseEvent = MouseEventEnum.Exited;
		private readonly nfloat linethickness = 1;

		private NSTextField _textField;
		/// <summary>
		/// The tabs in the group, set by SetTabButton and walked by ResetIsSected when this tab
		/// becomes selected.
		/// </summary>
		TabButtonControl [] tabs;

		private string _buttonImageName;
		private string _selectedValue;
		private bool _isSelected;
		private string _text;

		#region Properties

		public NSColor BorderColor { get; set; }
		public NSColor TextColor { get; set; }

		protected virtual NSColor MouseEnteredBorderColor
		{
			get
			{
				return UIColors.Disabled;
			}
		}

		protected virtual NSColor MouseOverFillColor
		{
			get
			{
				return UIColors.BorderBrush;
			}
		}

		protected virtual NSColor SelectedFillColor
		{
			get
			{
				return UIColors.UIDetailColor;
			}
		}

		protected virtual NSColor NormalFillColor
		{
			get
			{
				return UIColors.UIMain;
			}
		}

		/// <summary>
		/// Uses an image named ButtonImageName plus "-selected" when one exists; otherwise the
		/// normal image is reused.
		/// </summary>
		private string selectedButtonImageName
		{
			get
			{
				var imageName = string.Empty;

				imageName = ButtonImageName + "-selected";
				var SelectedImage = NSImage.ImageNamed(imageName);

				if (SelectedImage == null)
				{
					// Use The same image for normal state.
					imageName = ButtonImageName;
				}

				return imageName;
			}
		}

		public string ButtonImageName
		{
			get
			{
				return _buttonImageName;
			}
			set
			{
				_buttonImageName = value;
				Image = NSImage.ImageNamed(_buttonImageName);
			}
		}

		public string SelectedValue
		{
			get
			{
				return _selectedValue;
			}
			set
			{
				_selectedValue = value;
			}
		}

		/// <summary>
		/// Both branches run only on a real change. _isSelected is stored after ResetIsSected, so
		/// this tab is not among the tabs that call clears.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected != value)
				{
					if (!value)
					{
						UpdateButtonStyle();
					}
					else
					{
						ResetIsSected();
						Layer.BorderColor = SelectedFillColor.CGColor;
						Cell.BackgroundColor = SelectedFillColor;
						Image = NSImage.ImageNamed(selectedButtonImageName);
					}

					_isSelected = value;
				}
			}
		}

		/// <summary>
		/// An empty or null value hides the text field instead of clearing its text.
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
				if (!string.IsNullOrEmpty(value))
				{
					_textField.StringValue = value;
					_textField.Hidden = false;
				}
				else
				{
					_textField.Hidden = true;
				}
			}
		}

		#endregion

		public TabButtonControl()
		{
			Initialize();
		}

		public TabButtonControl(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithFrame:")]
		public TabButtonControl(CGRect frameRect) : base(frameRect)
		{
			Initialize();
		}

		private void Initialize()
		{
			WantsLayer = true;
			Cell = new NSButtonCell();
			Bordered = false;
			// The action is sent on mouse-up only, so one click fires it once.
			SendActionOn(NSEventType.LeftMouseUp);

			var tracking = new NSTrackingArea(
				Bounds,
				NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways,
				this,
				null);

			AddTrackingArea(tracking);

			_textField = new NSTextField(new CGRect(0, 0, Frame.Width, Frame.Height))
			{
				Bezeled = false,
				DrawsBackground = false,
				Editable = false,
				Selectable = false,
			};

			_textField.Cell = new VerticallyCenteredTextFieldCell();
			_textField.Cell.Alignment = NSTextAlignment.Center;
			_textField.Hidden = true;
			_textField.SetStyle(NSTextFieldExtension.EStyles.Body);
			AddSubview(_textField);

			// The button's own title is emptied so that only the overlaid text field shows text.
			Title = "";

			UpdateButtonStyle();
		}

		/// <summary>
		/// Must be called before the tab can be selected, since ResetIsSected walks the array
		/// stored here.
		/// </summary>
		public void SetTabButton(string imgName, string selectedValue, TabButtonControl[] tabList)
		{
			ButtonImageName = imgName;
			_selectedValue = selectedValue;
			tabs = tabList;
		}

		public override void SetFrameSize(CGSize newSize)
		{
			base.SetFrameSize(newSize);

			_textField.Frame = new CGRect(0, 0, Frame.Width, Frame.Height);
		}

		#region MouseEvents

		public override void MouseEntered(NSEvent theEvent)
		{
			mouseEvent = MouseEventEnum.Entered;
			// A selected tab keeps its selected colours while the pointer moves over it.
			if (IsSelected)
				return;
			UpdateButtonStyle();

			Layer.BorderColor = MouseEnteredBorderColor.CGColor;
		}

		public override void MouseExited(NSEvent theEvent)
		{
			mouseEvent = MouseEventEnum.Exited;

			if (IsSelected)
				return;

			UpdateButtonStyle();
			Layer.BorderColor = NormalFillColor.CGColor;		
		}

		/// <summary>
		/// Clicking an already selected tab does nothing. Otherwise the base handling runs first,
		/// then the tab selects itself, which deselects its siblings.
		/// </summary>
		public override void MouseDown(NSEvent theEvent)
		{
			if (IsSelected)
				return;

			mouseEvent = MouseEventEnum.Down;

			base.MouseDown(theEvent);

			IsSelected = true;		
		}

		#endregion

		#region Drawing

		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
				if (_textField != null)
				{
					_textField.Enabled = value;
				}
			}
		}

		/// <summary>
		/// A selected tab gets only top and bottom lines. Otherwise the recorded mouse event
		/// decides: Entered draws top, bottom and right edges, Exited draws only the right edge,
		/// and Down draws no edges. With a 40-point height and 1-point lines, the bottom line sits
		/// at y = 39.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);

			using (CGContext context = NSGraphicsContext.CurrentContext.CGContext)
			{
				if (IsSelected)
				{
					CGRect top = new CGRect(0, 0, Frame.Width, linethickness);
					context.SetFillColor(MouseEnteredBorderColor.CGColor);
					context.FillRect(top);

					CGRect bottom = new CGRect(0, Frame.Height - linethickness, Frame.Width, linethickness);
					context.SetFillColor(MouseEnteredBorderColor.CGColor);
					context.FillRect(bottom);

					return;
				}

				CGRect topRect = new CGRect(0, 0, Frame.Width, linethickness);
				context.SetFillColor(MouseEnteredBorderColor.CGColor);

				CGRect bottomRect = new CGRect(0, Frame.Height -linethickness, Frame.Width, linethickness);
				context.SetFillColor(MouseEnteredBorderColor.CGColor);

				CGRect right = new CGRect(Frame.Width - linethickness, 0, linethickness, Frame.Height);
				context.SetFillColor(MouseEnteredBorderColor.CGColor);

				switch (mouseEvent)
				{
					case MouseEventEnum.Entered:
						context.FillRect(topRect);				
						context.FillRect(bottomRect);
						context.FillRect(right);
						break;
					case MouseEventEnum.Exited:
						context.FillRect(right);
						break;
				}				
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Resets the layer and cell to the normal fill, picks TextColor or the shared text colour
		/// for non-empty text, and restores the unselected image.
		/// </summary>
		private void UpdateButtonStyle()
		{
			Layer.BorderWidth = 0;
			Layer.CornerRadius = 0;
			Layer.BorderColor = NormalFillColor.CGColor;
			Cell.BackgroundColor = NormalFillColor;

			if (!string.IsNullOrEmpty(Text))
			{
				if (TextColor != null)
				{
					_textField.TextColor = TextColor;
				}
				else
				{
					_textField.TextColor = UIColors.TextColor;
				}
			}

			if (!string.IsNullOrEmpty(ButtonImageName))
			{
				Image = NSImage.ImageNamed(ButtonImageName); // Corner case where this control start selected
			}
		}

		/// <summary>
		/// Sets IsSelected to false on each currently selected tab in the group, which restyles
		/// each one as normal.
		/// </summary>
		public void ResetIsSected()
		{
			foreach (var tab in tabs.Where(t => t.IsSelected))
			{
				tab.IsSelected = false;
			}
		}

		#endregion
	}
}
