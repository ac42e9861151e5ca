// Stands in for the label engine of the maker's SDK: drawing into a SkiaSharp canvas that a view hands in (a drawing
// context of a resolution), the drawing parameters of lines, shapes and text, and the renderer of labels and objects.
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;

namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>Draws in the canvas's own units (pixels): sizes, stroke widths and font sizes are taken as given.</summary>
    public interface IDrawingContext
    {
        SKCanvas Canvas { get; }
        IResolution Resolution { get; }
        void Translate(float dx, float dy);
        void DrawLine(LineDrawingParameters parameters);
        void DrawShape(ShapeDrawingParameters parameters);
        void DrawText(TextDrawingParameters parameters);
    }

    /// <summary>Draws labels and objects (inches, points) into a drawing context at the renderer's resolution (DPI × Scale pixels per inch).</summary>
    public interface ILabelRenderer
    {
        ILabel<ILayoutManager> Label { get; set; }
        void Render(ILabel<ILayoutManager> label, RenderInfo renderInfo);
        /// <summary>Draws the object alone, its top left corner at the canvas's origin.</summary>
        void Render(ILabelObject labelObject, RenderInfo renderInfo);
    }
}

namespace DYMO.LabelAPI
{
    public static class DrawingContextFactory
    {
        public static IDrawingContext CreateDrawingContext(SKCanvas canvas, IResolution resolution, bool antiAliasingEnabled = true, bool subPixelAntiAliasingEnabled = false)
            => new SkiaDrawingContext(canvas, resolution, antiAliasingEnabled, subPixelAntiAliasingEnabled);
    }

    /// <summary>What a render draws: the label's paper and border (DrawLabel; its paper left unfilled when Transparent) and its objects.</summary>
    public class RenderInfo
    {
        public RenderInfo(IDrawingContext drawingContext, bool drawLabel = true, bool transparent = false, bool drawObjects = true)
        {
            DrawingContext = drawingContext;
            DrawLabel = drawLabel;
            Transparent = transparent;
            DrawObjects = drawObjects;
        }
        public IDrawingContext DrawingContext { get; set; }
        public bool DrawLabel { get; set; }
        public bool Transparent { get; set; }
        public bool DrawObjects { get; set; }
    }

    public class LineDrawingParameters
    {
        public LineDrawingParameters(ELineType lineType, IDYMOBrush brush, float strokeWidth, DYMOSize size, EDashPattern dashPattern = EDashPattern.Solid)
        {
            LineType = lineType; Brush = brush; StrokeWidth = strokeWidth; Size = size; DashPattern = dashPattern;
        }
        public ELineType LineType { get; }
        public IDYMOBrush Brush { get; }
        public float StrokeWidth { get; }
        public DYMOSize Size { get; }
        public EDashPattern DashPattern { get; }
    }

    public class ShapeDrawingParameters
    {
        public ShapeDrawingParameters(EShapeType shapeType, IDYMOBrush fillBrush, IDYMOBrush strokeBrush, float strokeWidth, DYMOSize size)
        {
            ShapeType = shapeType; FillBrush = fillBrush; StrokeBrush = strokeBrush; StrokeWidth = strokeWidth; Size = size;
        }
        public EShapeType ShapeType { get; }
        public IDYMOBrush FillBrush { get; }
        public IDYMOBrush StrokeBrush { get; }
        public float StrokeWidth { get; }
        public DYMOSize Size { get; }
    }

    /// <summary>A formatted text drawn in a box of the given size over a background brush; its font sizes are in pixels.</summary>
    public class TextDrawingParameters
    {
        public TextDrawingParameters(DYMOFormattedText text, DYMOSize size, IDYMOBrush backgroundBrush)
        {
            Text = text; Size = size; BackgroundBrush = backgroundBrush;
        }
        public DYMOFormattedText Text { get; }
        public DYMOSize Size { get; }
        public IDYMOBrush BackgroundBrush { get; }
    }

    internal class SkiaDrawingContext : IDrawingContext
    {
        public SkiaDrawingContext(SKCanvas canvas, IResolution resolution, bool antiAlias, bool subPixel)
        {
            Canvas = canvas; Resolution = resolution; AntiAlias = antiAlias; SubPixel = subPixel;
        }
        public SKCanvas Canvas { get; }
        public IResolution Resolution { get; }
        public bool AntiAlias { get; }
        public bool SubPixel { get; }

        public void Translate(float dx, float dy) => Canvas.Translate(dx, dy);

        public void DrawLine(LineDrawingParameters p)
        {
            using SKPaint paint = LabelRenderer.StrokePaint(p.Brush, p.StrokeWidth, p.DashPattern);
            paint.IsAntialias = AntiAlias;
            DYMOSize s = p.Size;
            if (p.LineType == ELineType.VerticalLine) Canvas.DrawLine(s.Width / 2, 0, s.Width / 2, s.Height, paint);
            else Canvas.DrawLine(0, s.Height / 2, s.Width, s.Height / 2, paint);
        }

        public void DrawShape(ShapeDrawingParameters p)
        {
            float w = p.StrokeWidth;
            var r = new SKRect(w / 2, w / 2, p.Size.Width - w / 2, p.Size.Height - w / 2);
            using SKPaint fill = LabelRenderer.Paint(p.FillBrush), stroke = LabelRenderer.StrokePaint(p.StrokeBrush, w, EDashPattern.Solid);
            fill.IsAntialias = stroke.IsAntialias = AntiAlias;
            if (p.ShapeType == EShapeType.Ellipse) { Canvas.DrawOval(r, fill); Canvas.DrawOval(r, stroke); }
            else { Canvas.DrawRect(r, fill); Canvas.DrawRect(r, stroke); }
        }

        public void DrawText(TextDrawingParameters p)
        {
            var box = new SKRect(0, 0, p.Size.Width, p.Size.Height);
            using (SKPaint bg = LabelRenderer.Paint(p.BackgroundBrush)) Canvas.DrawRect(box, bg);
            // Font sizes are pixels here: at 72 dpi a point is a pixel.
            LabelRenderer.DrawFormattedText(Canvas, p.Text, box, 72);
        }
    }

    internal class SkiaLabelRenderer : ILabelRenderer
    {
        private readonly IResolution _resolution;
        public SkiaLabelRenderer(IResolution resolution) { _resolution = resolution; }
        public ILabel<ILayoutManager> Label { get; set; }
        private float Dpi => (_resolution?.DPI ?? 96) * (_resolution?.Scale ?? 1);

        public void Render(ILabel<ILayoutManager> label, RenderInfo renderInfo)
            => LabelRenderer.Render(renderInfo.DrawingContext.Canvas, label, Dpi, 0, renderInfo.DrawLabel && !renderInfo.Transparent, renderInfo.DrawLabel, renderInfo.DrawObjects);

        public void Render(ILabelObject labelObject, RenderInfo renderInfo)
        {
            SKCanvas canvas = renderInfo.DrawingContext.Canvas;
            DYMOPoint at = labelObject.Layout.Location;
            canvas.Save();
            canvas.Translate(-at.X * Dpi, -at.Y * Dpi);
            LabelRenderer.RenderObject(canvas, labelObject, Dpi);
            canvas.Restore();
        }
    }
}
