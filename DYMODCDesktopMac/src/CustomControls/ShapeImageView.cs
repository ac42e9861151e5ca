/*
 * Draws one shape of the selected type as an inset outline with a transparent fill on a
 * transparent, rounded Skia canvas, and turns mouse presses into Clicked or DoubleClicked events.
 */
using System;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.Common.DrawingExtensions;
using DYMO.Labels.Mac.ModelWrapper;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.UnitConverter;
using SkiaSharp;
using SkiaSharp.Views.Mac;
namespace DYMO.DCDesktop.Mac.CustomControls
{
    public class ShapeImageView : SKCanvasView
    {
        /// <summary>
        /// Serves as both the corner radius and the inset on every side, so a 100x60 frame draws a
        /// 90x50 shape.
        /// </summary>
        private const int PADDING = 5;
        public EShapeType ShapeTypeofView { get; set; }

        public event EventHandler Clicked;

        public event EventHandler DoubleClicked;

        
        public ShapeImageView(EShapeType shape, CGRect frame) : base(frame)
        {
            ShapeTypeofView = shape;
            WantsLayer = true;
            Layer.CornerRadius = PADDING;
            // Measures the canvas in view points rather than pixels, so the Frame-based size below
            // matches canvas units.
            IgnorePixelScaling = true;

            Layer.BackgroundColor = UIColors.Transparent.CGColor;
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            // Clears earlier drawing so repeated paints do not stack outlines.
            e.Surface.Canvas.Clear(SKColors.Transparent);
            
            IDrawingContext _drawingContext = DrawingContextFactory.CreateDrawingContext(e.Surface.Canvas, new Resolution(), true);

            DYMOSize shapeSize = new DYMOSize((float)Frame.Width - (PADDING * 2), (float)Frame.Height - (PADDING * 2));
            var ellipsebrush = new DYMOSolidColorBrush();
            float linewidth = 1.5f;
            ShapeDrawingParameters parameters = new ShapeDrawingParameters(ShapeTypeofView, Brushes.Transparent, ellipsebrush, linewidth, shapeSize);

            // Moves the origin to the inset corner so the shrunken shape stays centered.
            _drawingContext.Translate((float)PADDING, (float)PADDING);
            _drawingContext.DrawShape(parameters);
        }

        public override void MouseDown(AppKit.NSEvent theEvent)
        {
            // AppKit delivers a double click as two presses with counts 1 and 2, so both events
            // fire.
            if(theEvent.ClickCount == 1)
            {
                Clicked?.Invoke(this, EventArgs.Empty);
            }
            if(theEvent.ClickCount == 2)
            {
                DoubleClicked?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
