/*
 * A font picker combo box that lists the font families supported for the current language, with
 * each row drawn in its own font. LocalInitialize styles a bordered white layer, gathers the
 * family names, sorts them and hands them to SetDataSource with GenerateFontView as the row
 * builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AppKit;
using CoreGraphics;

using Foundation;
using ObjCRuntime;

using DYMO.CrossPlatform.Common;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register("FontComboBox")]
	public class FontComboBox : GenericComboBox<string>
	{
		public event EventHandler FontNameChanged;

		public FontComboBox(CGRect rect) : base(rect)
		{
			LocalInitialize();
		}

		public FontComboBox(IntPtr handle) : base(handle)
		{
			LocalInitialize();
		}

		[Export("initWithCoder:")]
		public FontComboBox(NSCoder coder) : base(coder)
		{
			LocalInitialize();
		}

		void LocalInitialize()
		{
			// Layer backing must be turned on first so that Layer exists for the border and
			// background settings.
			WantsLayer = true;
			Layer.BorderWidth = 1;
			Layer.BorderColor = NSColor.LightGray.CGColor;
			Layer.BackgroundColor = NSColor.White.CGColor;

			var supportedFontFamilyAttributes = DYMOSystemFonts.Instance.SupportedFontsForCurrentLanguage;
			// Names are taken as they are, so two entries sharing a family name would both be
			// listed.
			List<String> fontNames = (supportedFontFamilyAttributes.Values.Select(f => f.FamilyName)).ToList();
			if (System.Globalization.CultureInfo.DefaultThreadCurrentUICulture.Name == "zh-Hans") {
				fontNames.Add("Noto Serif SC Light");
			}

			fontNames.Sort();
			SetDataSource(GenerateFontView, fontNames);
		}

		NSView GenerateFontView(string fontName)
		{
			nfloat fontSize = (nfloat)13;
			var textView = new NSTextField();
			textView.Cell = new VerticallyCenteredTextFieldCell();
			var attributedFaceName = new NSMutableAttributedString(fontName);
			NSRange range = new NSRange(0, fontName.Length);
			// The range was taken from the original name, so the row still shows "PT Sans Web"
			// while the font is looked up as "PT Sans".
			if (fontName == "PT Sans Web") {
				fontName = "PT Sans";
			}
			attributedFaceName.BeginEditing();
			attributedFaceName.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName(fontName, (nfloat)fontSize), range);
			attributedFaceName.AddAttribute(NSStringAttributeKey.Cursor, NSCursor.ArrowCursor, range);
			attributedFaceName.EndEditing();
			textView.AttributedStringValue = attributedFaceName;
			textView.Editable = false;
			textView.DrawsBackground = false;
			textView.Selectable = false;
			textView.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
			return textView;
		}
	}
}
