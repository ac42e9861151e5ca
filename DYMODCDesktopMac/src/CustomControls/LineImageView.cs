/*
 * Draws one sample line of the type given at construction, inset by a padding on each side, and
 * turns single and double mouse clicks into events.
 */
using System;
using AppKit;
using CoreGraphics;
using DYMO.LabelAPI;
using Foundation;
using SkiaSharp.Views.Mac;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	public class LineImageView : SKCanvasView
	{
		/// <summary>
		/// Inset on every side: drawing shifts by it and the line area shrinks by twice it, so a
		/// 100 by 20 frame gives a 90 by 10 line.
		/// </summary>
		const int PADDING = 5;
		public ELineType LineTypeofView {
			get; set;
		}
		public LineImageView (ELineType line,CGRect frame) : base (frame)
		{
			LineTypeofView = line;
			this.WantsLayer = true;
			this.Layer.CornerRadius = 5.0f;
            IgnorePixelScaling = true;
		}

		protected override void OnPaintSurface (SkiaSharp.Views.Mac.SKPaintSurfaceEventArgs e)
		{
			base.OnPaintSurface (e);

			// Clearing to transparent lets the rounded layer show through.
			e.Surface.Canvas.Clear (SkiaSharp.SKColors.Transparent);
			var drawingContext = LabelAPI.DrawingContextFactory.CreateDrawingContext (e.Surface.Canvas, new LabelAPI.Resolution ());
            DYMOSize size = new DYMOSize((float)Frame.Width - PADDING * 2, (float)Frame.Height - PADDING * 2);
            DYMOSolidColorBrush _brush = new DYMOSolidColorBrush();
            float lineWidth = 1.5f;
            LineDrawingParameters param = new LineDrawingParameters(LineTypeofView, _brush, lineWidth, size);
            drawingContext.Translate(PADDING, PADDING);
            drawingContext.DrawLine(param);
		}

		public override void MouseDown (NSEvent theEvent)
		{
			// AppKit sends a count of 1 before a count of 2, so a double click raises Clicked
			// first, then DoubleClicked.
			if (theEvent.ClickCount == 1)
			    Clicked?.Invoke(this, EventArgs.Empty);

            if (theEvent.ClickCount == 2)
                DoubleClicked?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Clicked;
        public event EventHandler DoubleClicked;
	}
}
