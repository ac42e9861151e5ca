/*
 * Draws a radio-style list entry: a text button whose selected state shows as a coloured bar on
 * the left and a coloured title, and whose activation is raised again as OnCommandInitiated for
 * command binding. Sizing and drawing lay out the title the same way, 20 points in from the left
 * in the normal UI font, so the intrinsic width matches what DrawRect paints.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register("DYMOListButton")]
	public class DYMOListButton : NSButton, ICommandInitiated
	{
		public DYMOListButton() => Initialize();

		public DYMOListButton(IntPtr handle) : base(handle) => Initialize();

		[Export("initWithFrame:")]
		public DYMOListButton(CGRect frameRect) : base(frameRect) => Initialize();

		void Initialize()
		{
			// The radio type gives the button an On/Off State, which DrawRect reads to choose the
			// bar and the title colour.
			WantsLayer = true;
            SetButtonType(NSButtonType.Radio);
            this.Activated += delegate (object sender, EventArgs args)
            {
                OnCommandInitiated?.Invoke(this, new EventArgs());
            };
        }

		public override void MouseDown(NSEvent theEvent)
		{
			// Performs the click on press instead of letting the button track the mouse, so the
			// action fires at once, and with it Activated and OnCommandInitiated.
			PerformClick(this);
		}

		public override CGSize IntrinsicContentSize
		{
			get
			{
				var titleAttributedStr = new NSMutableAttributedString(Title);

				NSFont font = UIFonts.UIFont(EFontStyle.FontNormal);

				titleAttributedStr.AddAttribute(NSStringAttributeKey.Font, font, new NSRange(0, Title.Length));

                // A 10000 by 10000 bound lets the title lay out without wrapping, so its full
                // width is measured.
                var textRect = titleAttributedStr.BoundingRectWithSize(new CGSize(10000, 10000), NSStringDrawingOptions.UsesFontLeading | NSStringDrawingOptions.UsesLineFragmentOrigin);

				// Width is the 20-point text inset plus the title width; height just follows the
				// current frame.
				return new CGSize(20 + textRect.Width, Frame.Height);
			}
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			using var context = NSGraphicsContext.CurrentContext.CGContext;

            if (State == NSCellStateValue.On)
            {
                var side = new CGRect(0, 0, 4, Frame.Height);
                context.SetFillColor(UIColors.DYMOColor.CGColor);
                context.FillRect(side);
            }

			var titleAttributedStr = new NSMutableAttributedString(Title);

            NSColor color = State == NSCellStateValue.On ? UIColors.DYMOColor : UIColors.TextColor;

			NSFont font = UIFonts.UIFont(EFontStyle.FontNormal);

			titleAttributedStr.AddAttribute(NSStringAttributeKey.ForegroundColor, color, new NSRange(0, Title.Length));
            titleAttributedStr.AddAttribute(NSStringAttributeKey.Font, font, new NSRange(0, Title.Length));

            var textRect = titleAttributedStr.BoundingRectWithSize(new CGSize(Frame.Width, 10000), NSStringDrawingOptions.UsesFontLeading | NSStringDrawingOptions.UsesLineFragmentOrigin);

			// Centres the text vertically: with a 30-point frame and 16-point text, y is 30/2 -
			// 16/2 = 7.
			var rect = new CGRect(20, Frame.Height / 2 - textRect.Height / 2, Frame.Width - 20, textRect.Height);

            titleAttributedStr.DrawInRect(rect);
		}

		public event EventHandler OnCommandInitiated;
	}
}
