using System;
using System.Globalization;
using AppKit;
using Foundation;
using System.Linq;
using DYMO.Application.AllPlatforms.Enums;
using DYMO.Application.AllPlatforms.Resources.Localization;
using DYMO.Application.Mac;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Mac.Styles;
using DYMO.Common;
using DYMO.Common.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.DCDesktop.Commands;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.NLog;
using DYMO.LabelAPI.PlatformSpecific;
using DYMO.LabelAPI.PlatformSpecific.Mac;
using CoreAnimation;
using CoreGraphics;
using CoreText;
using SkiaSharp;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    /// <summary>
    /// Extension and conversion helpers between label-model types (fonts, brushes, colours,
    /// alignment) and AppKit/CoreText/CoreGraphics types, plus rendering of a mapped text span to
    /// an image.
    /// </summary>
    public static class MapEditBoxHelper
    {
        #region Private

        private static IFontFamilyHelper _fontHelper;

        /// <summary>
        /// Resolved from the service locator on first use and cached for the process lifetime; not
        /// synchronized, so two first calls on different threads may each create an instance.
        /// </summary>
        private static IFontFamilyHelper FontHelper
        {
            get
            {
                if (_fontHelper == null)
                {
                    _fontHelper = ServiceLocator.Instance.CreateTypeFromInterface<IFontFamilyHelper>();
                }
                return _fontHelper;
            }
        }

        /// <summary>
        /// Built fresh on every access from the current screen DPI and scale, so a move to another
        /// display changes later conversions. Each access also creates a new DPI helper through the
        /// service locator.
        /// </summary>
        public static IResolution FontConvertResolution
        {
            get
            {
                IScreenDPIHelper DpiHelper = ServiceLocator.Instance.CreateTypeFromInterface<IScreenDPIHelper>();
                IResolution newResolution = new Resolution(DpiHelper.GetScreenDPI(), DpiHelper.GetScreenScale());
                return newResolution;
            }
        }
        #endregion
        #region extentions methods
        /// <summary>
        /// Only solid colour brushes are supported: any other IDYMOBrush makes the cast yield null
        /// and the next line throws.
        /// </summary>
        public static CGColor ToCGColor(this IDYMOBrush dymoBrush)
        {
            DYMOSolidColorBrush solidColorBrush = dymoBrush as DYMOSolidColorBrush;
            return new CGColor(solidColorBrush.Color.R, solidColorBrush.Color.G, solidColorBrush.Color.B, solidColorBrush.Color.A);
        }
        public static CGColor ToCGColor(this DYMOColor color)
        {
            return new CGColor(color.R, color.G, color.B, color.A);
        }
        public static DYMOBrush ToDYMOBrush(this CGColor color)
        {
            // Reads the first three components as red, green and blue, so the colour must be in an
            // RGB colour space; a grayscale colour has fewer components and would index past the
            // array.
            DYMOColor cgColor = new DYMOColor((float)(double)color.Components[0], (float)(double)color.Components[1], (float)(double)color.Components[2], (float)(double)color.Alpha);
            DYMOSolidColorBrush fillBrush = new DYMOSolidColorBrush(cgColor);
            return fillBrush;
        }
        /// <summary>
        /// Converts the point size to screen pixels for the current resolution. The base font uses
        /// the truncated size, while the trait variants use the untruncated size, so a bold or
        /// italic result can differ by a fraction of a pixel.
        /// </summary>
        public static CTFont ToCtFont(this FontInfo fontInfo)
        {
            float fontSize = fontInfo.FontSize;
            float mappingListPopupCellFontSize = ResolutionHelper.ToPixelFromPoint(fontSize, FontConvertResolution);
            CTFont ctFont = new CTFont(fontInfo.FontName, (nfloat)Math.Truncate(mappingListPopupCellFontSize));
            // Italic is applied before bold, and bold is derived from the italic font, so both
            // traits combine. If the family has no such variant the call returns null and the
            // previous font is kept.
            if (fontInfo.IsItalic)
            {
                CTFont italicCtFont = ctFont.WithSymbolicTraits(mappingListPopupCellFontSize, CTFontSymbolicTraits.Italic, CTFontSymbolicTraits.Italic);
                if (italicCtFont != null)
                {
                    ctFont = italicCtFont;
                }
            }
            if (fontInfo.IsBold)
            {
                CTFont boldCtFont = ctFont.WithSymbolicTraits(mappingListPopupCellFontSize, CTFontSymbolicTraits.Bold, CTFontSymbolicTraits.Bold);
                if (boldCtFont != null)
                {
                    ctFont = boldCtFont;
                }
            }
            return ctFont;
        }
        /// <summary>
        /// Keeps only the family of the given font and sizes it from the text object's layout
        /// height, converted from inches to scaled pixels, so an empty field still shows a caret of
        /// the box height.
        /// </summary>
        public static CTFont GetCTFontForEmpty(this CTFont ctFont, ITextObject obj)
        {
            float mappingFontSizeInPixels = obj.Layout.Size.Height.ToScaledPixelFromInches(FontConvertResolution);
            CTFont newCtFont = new CTFont(ctFont.FamilyName, mappingFontSizeInPixels);
            return newCtFont;
        }

        /// <summary>
        /// Inverse of ToCtFont: pixel size back to points. A family the font helper doesn't know is
        /// replaced with the default family for the current culture.
        /// </summary>
        public static FontInfo ToFontInfo(this NSFont font, IDYMOBrush color)
        {
            FontInfo fontInfo = new FontInfo(font.FamilyName, ResolutionHelper.ToPointFromPixel((float)font.PointSize, FontConvertResolution), color);
            fontInfo.IsBold = font.FontDescriptor.SymbolicTraits.HasFlag(NSFontSymbolicTraits.Bold);
            fontInfo.IsItalic = font.FontDescriptor.SymbolicTraits.HasFlag(NSFontSymbolicTraits.Italic);
            if (!FontHelper.FontFamilies.ContainsKey(fontInfo.FontName))
            {
                return GetDefaultFontInfoForInputLanguage(fontInfo, true);
            }
            return fontInfo;
        }
        /// <summary>
        /// Renders the span's text onto a bitmap sized to its measured bounds, with a light blue
        /// fill. The returned image is named after the text so it can be identified later.
        /// </summary>
        public static NSImage ToImage(this TextSpan txtSpan)
        {
            // Works on a clone because the size is overwritten with a pixel value below; the
            // span's own font info stays in points.
            FontInfo font = txtSpan.FontInformation.Clone() as FontInfo;
            DYMOSize size = new DYMOSize();
            NSImage renderedImage = null;

            var mappingListPopupCellFontSizeInPixels = ResolutionHelper.ToPixelFromPoint(font.FontSize, FontConvertResolution);
            font.FontSize = mappingListPopupCellFontSizeInPixels;
            using (var paint = txtSpan.GetFontPaint(font.FontSize))
            {
                SKRect tempTextRect = new SKRect();
                paint.MeasureTextExt(txtSpan.Text, ref tempTextRect);
                // Subtracting Left trims the leading bearing from the width. A width or height
                // that rounds to zero gives an empty bitmap.
                size = new DYMOSize(tempTextRect.Width - tempTextRect.Left , tempTextRect.Height);

                SKRoundRect rect = new SKRoundRect(tempTextRect, 10, 10);

                var bitmap = new SKBitmap(Convert.ToInt32(size.Width), Convert.ToInt32(size.Height), false);
                SKPaint sKPaint = paint;
                SKCanvas sKCanvas = new SKCanvas(bitmap);
                sKCanvas.DrawRoundRect(rect, sKPaint);
                DYMOFormattedText ft = new DYMOFormattedText(txtSpan.Text, font, EHorizAlignment.Left, EVertAlignment.Top);
                ft.HorizontalAlignment = EHorizAlignment.Center;
                ft.VerticalAlignment = EVertAlignment.Middle;
                IDrawingContext dc = DrawingContextFactory.CreateDrawingContext(sKCanvas, FontConvertResolution);
                dc.DrawText(new TextDrawingParameters(ft, size, new DYMOSolidColorBrush(DYMOColor.LightBlue)));

                var dymoBitmap = new DYMOBitmap(bitmap);
                renderedImage = dymoBitmap.ToNSImage();
                renderedImage.Name = txtSpan.Text;
            }
            return renderedImage;
        }

        /// <summary>
        /// Any alignment not listed, including justified values, maps to Natural.
        /// </summary>
        public static NSTextAlignment ToNSAlignment(this EHorizAlignment alignment)
        {
            NSTextAlignment nsAlignment = NSTextAlignment.Natural;
            switch (alignment)
            {
                case EHorizAlignment.Center:
                    nsAlignment = NSTextAlignment.Center;
                    break;
                case EHorizAlignment.Left:
                    nsAlignment = NSTextAlignment.Left;
                    break;
                case EHorizAlignment.Right:
                    nsAlignment = NSTextAlignment.Right;
                    break;
            }
            return nsAlignment;
        }
        #endregion
        /// <summary>
        /// Returns a font info whose family is the default for the current language; the input is
        /// cloned before changing, so the caller's object is never modified. If there is no active
        /// input context, the font is returned as is.
        /// </summary>
        public static FontInfo GetDefaultFontInfoForInputLanguage(FontInfo fontInfo, bool byCurrentCulture = false)
        {
            if (NSTextInputContext.CurrentInputContext == null) return fontInfo;

            string inputSourceName = NSTextInputContext.CurrentInputContext.SelectedKeyboardInputSource;
            CultureInfo currentCulture = CultureInfo.DefaultThreadCurrentCulture;
            // Without byCurrentCulture, the keyboard input source decides the language, unless its
            // identifier already contains the culture's native name.
            if (!byCurrentCulture)
            {
                if (!inputSourceName.ToLower().Contains(currentCulture.NativeName.ToLower()))
                {
                    string sourceCultureName = currentCulture.NativeName;
                    if (inputSourceName.ToLower().Contains("keylayout."))
                    {
                        // Takes the text after "keylayout." (or "inputmethod.") and then only the
                        // part before the next dot. The search is case-insensitive but the split
                        // is case-sensitive, so a source id that differs only in case makes the
                        // split yield one element and index 1 throws.
                        sourceCultureName = inputSourceName.Split("keylayout.", StringSplitOptions.None)[1];
                    }
                    else if (inputSourceName.ToLower().Contains("inputmethod"))
                    {
                        sourceCultureName = inputSourceName.Split("inputmethod.", StringSplitOptions.None)[1];
                    }
                    if (sourceCultureName.Contains("."))
                    {
                        sourceCultureName = sourceCultureName.Split(".", StringSplitOptions.None)[0];
                    }
                    string defaultFontFamilyName = FontHelper.GetDefaultFontFamily(sourceCultureName);
                    if (fontInfo.FontName != defaultFontFamilyName)
                    {
                        fontInfo = fontInfo.Clone() as FontInfo;
                        fontInfo.FontName = defaultFontFamilyName;
                    }
                }
            }
            else
            {
                // Uses the full culture name, such as "en-US", rather than a segment of the input
                // source id.
                string defaultFontFamilyName = FontHelper.GetDefaultFontFamily(currentCulture.Name);
                if (fontInfo.FontName != defaultFontFamilyName)
                {
                    fontInfo = fontInfo.Clone() as FontInfo;
                    fontInfo.FontName = defaultFontFamilyName;
                }
            }
            return fontInfo;
        }
    }
}
