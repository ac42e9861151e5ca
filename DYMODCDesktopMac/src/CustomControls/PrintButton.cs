/*
 * A rounded box that holds two buttons side by side: a DirectPrintButton showing a localised print
 * caption with a count beneath it, and a PrintSettingsButton showing only an image. The box
 * changes colour on hover through its tracking area. NumLabelText is passed through to the
 * direct-print button, which redraws its two-line attributed title whenever the text changes.
 */
using System;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register("PrintButton")]
	public class PrintButton : NSBox
	{
		private float ButtonMargin;
		private NSColor _backgroundColor;

		public PrintButton(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public PrintButton(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
			BoxType = NSBoxType.Custom;
			BorderType = NSBorderType.LineBorder;
			CornerRadius = 5;
			BackgroundColor = UIColors.DYMOColor;
			TitlePosition = NSTitlePosition.NoTitle;
			// Zero content margins let the child buttons be placed from the box's own edges.
			ContentViewMargins = new CGSize();

			WantsLayer = true;

			InitializeLayout();
		}

		/// <summary>
		/// The direct-print button takes the first 120 points and the settings button the remaining
		/// width: a 200-point box gives the settings button 80 points starting at x = 120. Both are
		/// inset by ButtonMargin.
		/// </summary>
		private void InitializeLayout()
		{
			// Needed to prevent the box from moving it's contained subviews during layout
			ContentView = new LabelEditControl.YFlippingHost(Frame);

			var ptLocation1 = new CGPoint(ButtonMargin, ButtonMargin);
			var size = new CGSize(DirectButtonWidth - ButtonMargin, Frame.Height - (2 * ButtonMargin));
			DirectPrintButton = new DirectPrintButton(new CGRect(ptLocation1, size));
			((NSView)ContentView).AddSubview(DirectPrintButton);

			var ptLocation2 = new CGPoint(ButtonMargin + DirectButtonWidth, ButtonMargin);
			var size2 = new CGSize(SettingsButtonWidth - ButtonMargin, Frame.Height - (2 * ButtonMargin));
			PrintSettingsButton = new PrintSettingsButton(new CGRect(ptLocation2, size2));
			((NSView)ContentView).AddSubview(PrintSettingsButton);
		}

		float DirectButtonWidth = 120;

		/// <summary>
		/// Derived from the current frame, so it follows any later width change, though the child
		/// frames are set only here.
		/// </summary>
		float SettingsButtonWidth
		{
			get
			{
				return (float)(Frame.Width - DirectButtonWidth);
			}
		}

		/// <summary>
		/// Border and fill always get the same colour, so the box reads as one solid shape.
		/// </summary>
		protected NSColor BackgroundColor
		{
			get
			{
				return _backgroundColor;
			}
			set
			{
				_backgroundColor = value;
				BorderColor = value;
				FillColor = value;
			}
		}

		/// <summary>
		/// The old area is removed before the new one is added, so resizes never stack duplicate
		/// tracking areas over stale bounds.
		/// </summary>
		public override void UpdateTrackingAreas()
		{
			if (_trackingArea != null)
			{
				RemoveTrackingArea(_trackingArea);
			}

			_trackingArea = new NSTrackingArea(Bounds,
				NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.ActiveAlways,
				this, null);

			AddTrackingArea(_trackingArea);
		}

		private NSTrackingArea _trackingArea
		{
			get;
			set;
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);
			BackgroundColor = UIColors.Ocean;
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);
			BackgroundColor = UIColors.DYMOColor;
		}

		public DirectPrintButton DirectPrintButton { get; set; }

		public PrintSettingsButton PrintSettingsButton { get; set; }

		public string NumLabelText
		{
			get
			{
				return DirectPrintButton.NumLabelText;
			}
			set
			{
				DirectPrintButton.NumLabelText = value;
			}
		}
	}

	public class PrintSettingsButton : NSButton
	{
		public PrintSettingsButton(CGRect rect) : base(rect)
		{
			Initialize();
		}

		protected void Initialize()
		{
			WantsLayer = true;
			Layer.BackgroundColor = UIColors.Ocean.CGColor;
			Bordered = false;
			Image = NSImage.ImageNamed("preferences-reversed");
			ImagePosition = NSCellImagePosition.ImageOnly;
		}
	}

	public class DirectPrintButton : NSButton
	{
		string _numLabelText = "";

		public DirectPrintButton(CGRect rect) : base(rect)
		{
			Initialize();
		}

		private void Initialize()
		{
			WantsLayer = true;
			Layer.BackgroundColor = UIColors.Transparent.CGColor;

			SetText();

			Bordered = false;
		}

		/// <summary>
		/// The title has two lines: the print caption in the Header font, then the count in
		/// SubHeading. If the caption has 5 characters and NewLine has 1, the count's range starts
		/// at 6 and covers the rest.
		/// </summary>
		private void SetText()
		{
			string completeText = string.Format("{0}{1}{2}", Localization.EditPropertiesLoc.Print, Environment.NewLine, NumLabelText);

			var objectValue = new NSMutableAttributedString(completeText);
			objectValue.AddAttribute(NSStringAttributeKey.ForegroundColor, UIColors.UIMain, new NSRange(0, Localization.EditPropertiesLoc.Print.Length));
			objectValue.AddAttribute(NSStringAttributeKey.Font, UIFonts.UIFont(EFontStyle.Header), new NSRange(0, Localization.EditPropertiesLoc.Print.Length));

			int nonNumLabelLength = Localization.EditPropertiesLoc.Print.Length + Environment.NewLine.Length;
			objectValue.AddAttribute(NSStringAttributeKey.ForegroundColor, UIColors.UIMain, new NSRange(nonNumLabelLength, completeText.Length - nonNumLabelLength));
			objectValue.AddAttribute(NSStringAttributeKey.Font, UIFonts.UIFont(EFontStyle.SubHeading), new NSRange(nonNumLabelLength, completeText.Length - nonNumLabelLength));

			AttributedTitle = objectValue;
		}

		public string NumLabelText
		{
			get
			{
				return _numLabelText;
			}
			set
			{
				_numLabelText = value;
				SetText();
			}
		}
	}
}
