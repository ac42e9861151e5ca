/*
 * Fills a combo box with one entry per EDashPattern value, each shown as a DashPatternView that
 * paints a sample line in that pattern. The view clears its Skia canvas, wraps it in a LabelAPI
 * drawing context and draws a 3-unit horizontal line across its frame using the chosen pattern.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using SkiaSharp;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

using SkiaSharp.Views.Mac;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register(nameof(DashPatternComboBox))]
	public class DashPatternComboBox : GenericComboBox<EDashPattern>
    {
		public DashPatternComboBox(CGRect rect):base(rect) => LocalIntialize();

		public DashPatternComboBox(IntPtr handle):base(handle) => LocalIntialize();

		[Export("initWithCoder:")]
		public DashPatternComboBox(NSCoder coder):base(coder) => LocalIntialize();

		void LocalIntialize()
        {
            var value = Enum.GetValues(typeof(EDashPattern)).OfType<EDashPattern>();
            // Every defined EDashPattern value is handed over together with the factory that
            // builds its preview view.
            SetDataSource(GenerateDashPatternView, value);
        }

        NSView GenerateDashPatternView(EDashPattern dashPattern)
        {
            return new DashPatternView() { DashPattern = dashPattern };
        }
    }

	public class DashPatternView: SKCanvasView
    {
		public EDashPattern DashPattern { get; set; }

		public DashPatternView()
        {
            // Keeps the canvas in view points rather than device pixels, so the frame size used
            // below matches the drawing area.
            IgnorePixelScaling = true;
        }

		protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
		{
			base.OnPaintSurface(e);
			var resolution = new Resolution();

			// Clearing first stops an earlier paint from showing under the new line.
			e.Surface.Canvas.Clear();
            IDrawingContext dc = DrawingContextFactory.CreateDrawingContext(e.Surface.Canvas, resolution, true, false);

            var sz = new DYMOSize((float)Frame.Width, (float)Frame.Height);

			var filledBrush = new DYMOSolidColorBrush();

			var line = new LineDrawingParameters(ELineType.HorizontalLine, filledBrush, 3f, sz, DashPattern);

            dc.DrawLine(line);
		}
    }
}
