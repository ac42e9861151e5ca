/*
 * A radio-style NSButton with no border, a transparent cell, the SubHeading font and a mouse
 * enter/exit tracking area, whose title text is always recoloured with the shared text colour.
 */
using System;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register("DYMORadioButton")]
	public class DYMORadioButton : NSButton
	{
		public DYMORadioButton()
		{
			Initialize();
		}

		public DYMORadioButton(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithFrame:")]
		public DYMORadioButton(CGRect frameRect) : base(frameRect)
		{
			Initialize();
		}

		public override string Title
		{
			get
			{
				return base.Title;
			}
			set
			{
				base.Title = value;
				// Setting Title rebuilds the attributed title, so the foreground colour is applied
				// again after every new title.
				UpdateTextColor();
			}
		}

		private void Initialize()
		{
			WantsLayer = true;
			Bordered = false;
			Cell = new NSButtonCell() {BezelStyle = NSBezelStyle.Circular};
			Cell.BackgroundColor = UIColors.Transparent;
			SetButtonType(NSButtonType.Radio);
			Font = UIFonts.UIFont(EFontStyle.SubHeading);

			// The tracking area covers the bounds at construction time and is active whether or
			// not the window is key.
			var tracking = new NSTrackingArea
				(Bounds,
				 NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways,
				 this,
				 null);

			AddTrackingArea(tracking);
		}

		private void UpdateTextColor()
		{
			var objectValue = new NSMutableAttributedString(AttributedTitle);
			var range = new NSRange(0, AttributedTitle.Length);
			objectValue.AddAttribute(NSStringAttributeKey.ForegroundColor, UIColors.TextColor, range);
			AttributedTitle = objectValue;
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			// The button is forced out of its highlighted state before each draw, so it never
			// draws its pressed look.
			base.Highlight(false);
			base.DrawRect(dirtyRect);
		}
	}
}
