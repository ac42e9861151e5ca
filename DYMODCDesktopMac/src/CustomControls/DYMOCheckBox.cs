using System;
using System.Drawing;
using AppKit;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Styles;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	/// <summary>
	/// A custom control that contains an icon, a text field label, and a checkbox to turn something on or off
	/// </summary>
	[Register("DYMOCheckBox")]
	public class DYMOCheckBox : NSView
	{
		public event EventHandler IsCheckedChanged;

		private NSButton _checkBox;
		private NSImageView _imageView;
		private NSTextField _textField;

		private bool _isChecked;
		private bool _enabled = true;
		private NSImage _image;
		private string _text;
		
		/// <summary>
		/// Gets or sets whether the checkbox is checked or not
		/// </summary>
		/// <value>bool</value>
		public bool IsChecked
		{
			// Every setter except Enabled is ignored while the control is disabled, so IsChecked,
			// Image and Text keep their old values when set on a disabled control.
			get => _isChecked;
			set
			{
				// The event is raised on every enabled set, even when the value does not change.
				if (Enabled)
				{
					_isChecked = value;
					_checkBox.State = value ? NSCellStateValue.On : NSCellStateValue.Off;
					IsCheckedChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the control is enabled or not
		/// </summary>
		/// <value>bool</value>
		public bool Enabled
		{
			get => _enabled;
			set
			{
				_enabled = value;
				_checkBox.Enabled = value;
			}
		}

		/// <summary>
		/// Gets or sets the image that will display in the control
		/// </summary>
		/// <value>NSImage</value>
		public NSImage Image
		{
			get => _image;
			set
			{
				if (Enabled)
				{
					_image = value;
					_imageView.Image = value;
					LayoutSubviews();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text that will display next to the image
		/// </summary>
		public string Text
		{
			get => _text;
			set
			{
				if (Enabled)
				{
					_text = value;
					_textField.StringValue = value;
					LayoutSubviews();
				}
			}
		}

		/// <summary>
		/// The parameterless and handle constructors add subviews but do not lay them out; layout
		/// happens on the first SetFrameSize.
		/// </summary>
		public DYMOCheckBox()
		{
			AddSubviews();
		}

		[Export("initWithFrame:")]
		public DYMOCheckBox(CGRect frame) : base(frame)
		{
			AddSubviews();
			LayoutSubviews();
		}

		public DYMOCheckBox(IntPtr handle) : base(handle)
		{
			AddSubviews();
		}

		/// <summary>
		/// Subview frames are computed from the current frame size, so they are recomputed whenever
		/// the size changes.
		/// </summary>
		public override void SetFrameSize(CGSize newSize)
		{
			base.SetFrameSize(newSize);
			LayoutSubviews();
		}

		private void AddSubviews()
		{
			_checkBox = new NSButton();
			_checkBox.SetButtonType(NSButtonType.Switch);
			_checkBox.Title = string.Empty;
			_checkBox.Activated += (sender, e) => { IsChecked = _checkBox.State == NSCellStateValue.On; };
			AddSubview(_checkBox);

			_imageView = new NSImageView();
			AddSubview(_imageView);

			_textField = new NSTextField();
			_textField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.TextColor);
			_textField.Cell = new VerticallyCenteredTextFieldCell();
			AddSubview(_textField);

			 // Clicking anywhere in the view toggles the state through IsChecked, so clicks are
			 // ignored while disabled.
			 base.AddGestureRecognizer(new NSClickGestureRecognizer(() => { IsChecked = !IsChecked; }));
		}

		private void LayoutSubviews()
		{
			_checkBox.Frame = new CGRect(0, 0, 16, 20);
			// Centers the 14-point icon vertically; for a 20-point-high frame the icon sits at y =
			// 3.
			_imageView.Frame = new CGRect(25, Frame.Height / 2 - 7, 14, 14);
			_imageView.Hidden = Image == null;
			// The text starts at x = 44 after the icon, or at x = 25 in the icon's place when
			// there is no image.
			_textField.Frame = new CGRect(Image != null ? 44 : 25, 0, Frame.Width - 54, Frame.Height);
		}
	}
}
