// Stands in for the label engine of the maker's SDK: drawing a label and its objects with SkiaSharp (text with the
// machine's fonts, barcodes and QR codes encoded by ZXing.Net).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;
using ZXing;
using ZXing.Common;

namespace DYMO.LabelAPI
{
    public static class LabelRenderer
    {
        /// <summary>Renders the label at the given resolution to PNG bytes, mirrored (flipped left to right) if asked; labelIndex is the label's place in a print job (counters count on it).</summary>
        public static byte[] RenderToPng(ILabel<ILayoutManager> label, float dpi = 96, int labelIndex = 0, bool mirrored = false)
        {
            DYMOSize size = label.LabelSize;
            var info = new SKImageInfo(Math.Max(1, (int)Math.Round(size.Width * dpi)), Math.Max(1, (int)Math.Round(size.Height * dpi)));
            using var surface = SKSurface.Create(info);
            if (mirrored) surface.Canvas.Scale(-1, 1, info.Width / 2f, 0);
            Render(surface.Canvas, label, dpi, labelIndex);
            using SKImage image = surface.Snapshot();
            using SKData png = image.Encode(SKEncodedImageFormat.Png, 100);
            return png.ToArray();
        }

        /// <summary>Draws the label's paper, border and objects; one inch is dpi pixels.</summary>
        public static void Render(SKCanvas canvas, ILabel<ILayoutManager> label, float dpi, int labelIndex = 0) => Render(canvas, label, dpi, labelIndex, true, true, true);

        internal static void Render(SKCanvas canvas, ILabel<ILayoutManager> label, float dpi, int labelIndex, bool fillPaper, bool drawBorder, bool drawObjects)
        {
            DYMOSize size = label.LabelSize;
            var paper = new SKRect(0, 0, size.Width * dpi, size.Height * dpi);
            if (fillPaper)
                using (var p = new SKPaint { Color = ToSK(label.LabelInfo?.BackgroundColor ?? DYMOColor.White) }) canvas.DrawRect(paper, p);
            if (drawObjects)
                foreach (ILabelObject o in label.LayoutManager.LabelObjects) RenderObject(canvas, o, dpi, labelIndex);
            if (drawBorder && label.ShowBorder) Stroke(canvas, paper, label.BorderColor, label.BorderThickness / 72f * dpi);
        }

        public static void RenderObject(SKCanvas canvas, ILabelObject o, float dpi, int labelIndex = 0)
        {
            DYMORect r = o.Layout.Rect;
            var box = new SKRect(r.Left * dpi, r.Top * dpi, r.Right * dpi, r.Bottom * dpi);
            canvas.Save();
            canvas.ClipRect(box);
            using (var bg = Paint(o.BackgroundBrush)) canvas.DrawRect(box, bg);
            int degrees = (int)o.Rotation * 90;
            SKRect inner = box;
            if (degrees != 0)
            {
                canvas.Translate(box.MidX, box.MidY);
                canvas.RotateDegrees(degrees);
                inner = degrees == 180 ? new SKRect(-box.Width / 2, -box.Height / 2, box.Width / 2, box.Height / 2)
                                       : new SKRect(-box.Height / 2, -box.Width / 2, box.Height / 2, box.Width / 2);
            }
            DYMOThickness m = o.Margin;
            inner = new SKRect(inner.Left + m.Left * dpi, inner.Top + m.Top * dpi, inner.Right - m.Right * dpi, inner.Bottom - m.Bottom * dpi);
            switch (o)
            {
                case ITextObject t: DrawFormattedText(canvas, t.FormattedText, inner, dpi); break;
                case ICounterObject c: DrawText(canvas, c.TextAt(labelIndex), c.FontInfo, c.HorizontalAlignment, c.VerticalAlignment, inner, dpi, c.FitMode, c.IsVertical); break;
                case ISimpleTextObject s: DrawText(canvas, s.Text, s.FontInfo, s.HorizontalAlignment, s.VerticalAlignment, inner, dpi, s.FitMode, s.IsVertical); break;
                case IBarcodeObject b: DrawBarcode(canvas, b, inner, dpi); break;
                case IQRCodeObject q: DrawMatrix(canvas, Encode(q.Data?.Text, BarcodeFormat.QR_CODE), Shrink(inner, QRSizes[(int)q.BarcodeSize]), o.StrokeBrush, true); break;
                case IImageObject i: DrawImage(canvas, i, inner); break;
                case IShapeObject sh: DrawShape(canvas, sh, inner, dpi); break;
                case ILineObject l: DrawLine(canvas, l, inner, dpi); break;
            }
            canvas.Restore();
            if (o.ShowBorder) Stroke(canvas, box, o.BorderColor, o.BorderThickness / 72f * dpi);
        }

        private static readonly float[] QRSizes = { 0.5f, 0.7f, 0.85f, 1f };

        private static SKRect Shrink(SKRect r, float k) => new SKRect(r.MidX - r.Width * k / 2, r.MidY - r.Height * k / 2, r.MidX + r.Width * k / 2, r.MidY + r.Height * k / 2);

        #region text
        private static readonly ConcurrentDictionary<string, SKTypeface> _typefaces = new ConcurrentDictionary<string, SKTypeface>();
        private static SKTypeface _fallback;

        /// <summary>The machine's font of that family, or a font file from /usr/share/fonts when the family is not found.</summary>
        public static SKTypeface Typeface(FontInfo f)
        {
            var style = new SKFontStyle(f.IsBold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, f.IsItalic ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright);
            return _typefaces.GetOrAdd(f.FontName + "|" + f.IsBold + f.IsItalic, _ =>
                SKFontManager.Default.MatchFamily(f.FontName, style) ?? SKFontManager.Default.MatchFamily(null, style) ?? FallbackTypeface());
        }

        private static SKTypeface FallbackTypeface()
        {
            if (_fallback == null && Directory.Exists("/usr/share/fonts"))
            {
                string file = Directory.EnumerateFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories)
                    .OrderBy(p => Path.GetFileName(p) == "DejaVuSans.ttf" ? 0 : Path.GetFileName(p).Contains("Sans") ? 1 : 2).FirstOrDefault();
                if (file != null) _fallback = SKTypeface.FromFile(file);
            }
            return _fallback ?? SKTypeface.Default;
        }

        private static SKFont Font(FontInfo f, float dpi, float scale) => new SKFont(Typeface(f), f.FontSize / 72f * dpi * scale) { Subpixel = true, Edging = SKFontEdging.Antialias };

        private static void DrawText(SKCanvas canvas, string text, FontInfo font, EHorizAlignment h, EVertAlignment v, SKRect box, float dpi, ETextFitMode fitMode = ETextFitMode.None, bool vertical = false)
        {
            var ft = new DYMOFormattedText { FitMode = fitMode, HorizontalAlignment = h, VerticalAlignment = v, IsVertical = vertical };
            ft.SetString(text, font);
            DrawFormattedText(canvas, ft, box, dpi);
        }

        /// <summary>A line whose spans hold line breaks (a mapped field's value may) as the lines they make.</summary>
        private static System.Collections.Generic.IEnumerable<System.Collections.Generic.List<TextSpan>> SplitAtBreaks(System.Collections.Generic.List<TextSpan> line)
        {
            var current = new System.Collections.Generic.List<TextSpan>();
            foreach (TextSpan s in line)
            {
                string[] parts = (s.Text ?? "").Replace("\r\n", "\n").Split('\n');
                for (int i = 0; i < parts.Length; i++)
                {
                    if (i > 0)
                    {
                        yield return current;
                        current = new System.Collections.Generic.List<TextSpan>();
                    }
                    current.Add(parts.Length == 1 ? s : new TextSpan(parts[i], s.FontInfo, s.FitMode));
                }
            }
            yield return current;
        }

        internal static void DrawFormattedText(SKCanvas canvas, DYMOFormattedText ft, SKRect box, float dpi)
        {
            var lines = ft.Lines.Select(l => l.Count == 0 ? new[] { new TextSpan("", new FontInfo(), ft.FitMode) }.ToList() : l).SelectMany(SplitAtBreaks).ToList();
            if (ft.IsVertical)
                // Vertical text: every character on a line of its own, in its span's font.
                lines = lines.SelectMany(l => l.SelectMany(s => (s.Text ?? "").Select(ch => new TextSpan(ch.ToString(), s.FontInfo, s.FitMode)))
                    .Select(s => new System.Collections.Generic.List<TextSpan> { s }).DefaultIfEmpty(l)).ToList();
            float Width(TextSpan s, float k) { using var f = Font(s.FontInfo ?? new FontInfo(), dpi, k); return f.MeasureText(s.Text ?? ""); }
            float Height(System.Collections.Generic.List<TextSpan> l, float k) => l.Max(s => { using var f = Font(s.FontInfo ?? new FontInfo(), dpi, k); return f.Spacing; });
            float natW = lines.Select(l => l.Sum(s => Width(s, 1))).DefaultIfEmpty(0).Max();
            float natH = lines.Sum(l => Height(l, 1));
            float scale = 1;
            if (natW > 0 && natH > 0 && ft.FitMode != ETextFitMode.None)
            {
                scale = Math.Min(box.Width / natW, box.Height / natH);
                if (ft.FitMode == ETextFitMode.ShrinkToFit) scale = Math.Min(scale, 1);
            }
            float y = ft.VerticalAlignment switch
            {
                EVertAlignment.Top => box.Top,
                EVertAlignment.Bottom => box.Bottom - natH * scale,
                _ => box.MidY - natH * scale / 2
            };
            foreach (var line in lines)
            {
                float lineW = line.Sum(s => Width(s, scale));
                float x = ft.HorizontalAlignment switch
                {
                    EHorizAlignment.Left => box.Left,
                    EHorizAlignment.Right => box.Right - lineW,
                    _ => box.MidX - lineW / 2
                };
                float ascent = line.Max(s => { using var f = Font(s.FontInfo ?? new FontInfo(), dpi, scale); return -f.Metrics.Ascent; });
                foreach (TextSpan s in line)
                {
                    FontInfo fi = s.FontInfo ?? new FontInfo();
                    using SKFont f = Font(fi, dpi, scale);
                    using SKPaint p = Paint(fi.FontBrush);
                    canvas.DrawText(s.Text ?? "", x, y + ascent, SKTextAlign.Left, f, p);
                    float w = f.MeasureText(s.Text ?? "");
                    if (fi.IsUnderline) canvas.DrawRect(x, y + ascent + f.Size * 0.1f, w, Math.Max(1, f.Size * 0.06f), p);
                    x += w;
                }
                y += Height(line, scale);
            }
        }
        #endregion

        #region barcodes, images, shapes
        private static BitMatrix Encode(string text, BarcodeFormat format)
        {
            if (string.IsNullOrEmpty(text)) return null;
            try
            {
                return new MultiFormatWriter().encode(text, format, 0, 0, new System.Collections.Generic.Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, 0 } });
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static void DrawMatrix(SKCanvas canvas, BitMatrix m, SKRect box, IDYMOBrush brush, bool square)
        {
            if (m == null) return;
            float mw = box.Width / m.Width, mh = square ? mw : box.Height / m.Height;
            if (square) mw = mh = Math.Min(box.Width / m.Width, box.Height / m.Height);
            float x0 = box.MidX - mw * m.Width / 2, y0 = box.MidY - mh * m.Height / 2;
            using SKPaint p = Paint(brush ?? Brushes.Black);
            p.IsAntialias = false;
            for (int y = 0; y < m.Height; y++)
                for (int x = 0; x < m.Width; x++)
                    if (m[x, y]) canvas.DrawRect(x0 + x * mw, y0 + y * mh, mw, mh, p);
        }

        internal static bool CanEncode(IBarcodeObject b)
        {
            BarcodeFormat? format = Format(b.BarcodeType);
            return format == null ? b.Data.Text.All(char.IsDigit) : Encode(b.Data.Text, format.Value) != null;
        }

        private static BarcodeFormat? Format(EBarcodeType type) => type switch
        {
            EBarcodeType.Code128Auto => BarcodeFormat.CODE_128,
            EBarcodeType.Code39 => BarcodeFormat.CODE_39,
            EBarcodeType.Codabar => BarcodeFormat.CODABAR,
            EBarcodeType.EAN8 => BarcodeFormat.EAN_8,
            EBarcodeType.EAN13 => BarcodeFormat.EAN_13,
            EBarcodeType.UPCA => BarcodeFormat.UPC_A,
            EBarcodeType.UPCE => BarcodeFormat.UPC_E,
            EBarcodeType.ITF14 => BarcodeFormat.ITF,
            EBarcodeType.PDF417 => BarcodeFormat.PDF_417,
            _ => null
        };

        private static void DrawBarcode(SKCanvas canvas, IBarcodeObject b, SKRect box, float dpi)
        {
            string text = b.Data?.Text ?? "";
            float textH = 0;
            if (b.TextPosition != EBarcodeTextPosition.None && text.Length > 0)
            {
                using SKFont f = Font(b.FontInfo ?? new FontInfo(), dpi, 1);
                textH = Math.Min(f.Spacing, box.Height / 2);
                SKRect tbox = b.TextPosition == EBarcodeTextPosition.Top ? new SKRect(box.Left, box.Top, box.Right, box.Top + textH) : new SKRect(box.Left, box.Bottom - textH, box.Right, box.Bottom);
                DrawText(canvas, text, b.FontInfo ?? new FontInfo(), EHorizAlignment.Center, EVertAlignment.Middle, tbox, dpi);
            }
            SKRect bars = b.TextPosition == EBarcodeTextPosition.Top ? new SKRect(box.Left, box.Top + textH, box.Right, box.Bottom) : new SKRect(box.Left, box.Top, box.Right, box.Bottom - textH);
            BarcodeFormat? format = Format(b.BarcodeType);
            BitMatrix m = format == null ? null : Encode(text, format.Value);
            if (m != null && b.ResolutionHint > 0 && format != BarcodeFormat.PDF_417)
            {
                // Bars of whole printer dots: the module width rounded down to dots of the hinted resolution.
                float dots = (float)Math.Floor(bars.Width / dpi * b.ResolutionHint / m.Width);
                if (dots >= 1) bars = new SKRect(bars.MidX - dots * m.Width / b.ResolutionHint * dpi / 2, bars.Top, bars.MidX + dots * m.Width / b.ResolutionHint * dpi / 2, bars.Bottom);
            }
            DrawMatrix(canvas, m, bars, b.StrokeBrush, false);
        }

        private static void DrawImage(SKCanvas canvas, IImageObject i, SKRect box)
        {
            if (i.ImageData == null) return;
            using SKData data = SKData.CreateCopy(i.ImageData);
            using SKCodec codec = SKCodec.Create(data);
            if (codec == null) return;
            using SKBitmap bmp = SKBitmap.Decode(codec);
            if (bmp == null) return;
            float w = bmp.Width, h = bmp.Height;
            if (i.ScaleMode == EImageScaleMode.Fill) { w = box.Width; h = box.Height; }
            else if (i.ScaleMode == EImageScaleMode.Uniform) { float k = Math.Min(box.Width / w, box.Height / h); w *= k; h *= k; }
            float x = i.HorizontalAlignment == EHorizAlignment.Left ? box.Left : i.HorizontalAlignment == EHorizAlignment.Right ? box.Right - w : box.MidX - w / 2;
            float y = i.VerticalAlignment == EVertAlignment.Top ? box.Top : i.VerticalAlignment == EVertAlignment.Bottom ? box.Bottom - h : box.MidY - h / 2;
            using SKImage img = SKImage.FromBitmap(bmp);
            canvas.DrawImage(img, new SKRect(x, y, x + w, y + h), new SKSamplingOptions(SKFilterMode.Linear));
        }

        private static void DrawShape(SKCanvas canvas, IShapeObject s, SKRect box, float dpi)
        {
            float sw = s.StrokeWidth / 72f * dpi;
            SKRect r = new SKRect(box.Left + sw / 2, box.Top + sw / 2, box.Right - sw / 2, box.Bottom - sw / 2);
            using SKPaint fill = Paint(s.FillBrush), stroke = StrokePaint(s.StrokeBrush, sw, s.DashPattern);
            if (s.ShapeType == EShapeType.Ellipse) { canvas.DrawOval(r, fill); canvas.DrawOval(r, stroke); }
            else { canvas.DrawRect(r, fill); canvas.DrawRect(r, stroke); }
        }

        private static void DrawLine(SKCanvas canvas, ILineObject l, SKRect box, float dpi)
        {
            using SKPaint p = StrokePaint(l.StrokeBrush, l.StrokeWidth / 72f * dpi, l.DashPattern);
            if (l.LineType == ELineType.VerticalLine) canvas.DrawLine(box.MidX, box.Top, box.MidX, box.Bottom, p);
            else canvas.DrawLine(box.Left, box.MidY, box.Right, box.MidY, p);
        }
        #endregion

        public static SKColor ToSK(DYMOColor c) => new SKColor((byte)(c.R * 255 + 0.5f), (byte)(c.G * 255 + 0.5f), (byte)(c.B * 255 + 0.5f), (byte)(c.A * 255 + 0.5f));

        internal static SKPaint Paint(IDYMOBrush brush) => new SKPaint { Color = ToSK((brush as DYMOSolidColorBrush)?.Color ?? DYMOColor.Transparent), IsAntialias = true, Style = SKPaintStyle.Fill };

        internal static SKPaint StrokePaint(IDYMOBrush brush, float width, EDashPattern dash)
        {
            SKPaint p = Paint(brush);
            p.Style = SKPaintStyle.Stroke;
            p.StrokeWidth = Math.Max(1, width);
            float u = p.StrokeWidth;
            float[] pattern = dash switch { EDashPattern.Dash => new[] { 4 * u, 2 * u }, EDashPattern.Dot => new[] { u, u }, EDashPattern.DashDot => new[] { 4 * u, u, u, u }, _ => null };
            if (pattern != null) p.PathEffect = SKPathEffect.CreateDash(pattern, 0);
            return p;
        }

        private static void Stroke(SKCanvas canvas, SKRect r, IDYMOBrush brush, float width)
        {
            using SKPaint p = StrokePaint(brush, width, EDashPattern.Solid);
            r.Inflate(-p.StrokeWidth / 2, -p.StrokeWidth / 2);
            canvas.DrawRect(r, p);
        }
    }
}
