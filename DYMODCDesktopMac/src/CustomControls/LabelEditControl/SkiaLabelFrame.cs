/*
 * Canvas view that paints a whole label with SkiaSharp, scaled by ScaleFactor. Each paint clears
 * the surface, scales the canvas, and builds a drawing context and a renderer from one lazily
 * created Resolution. It then attaches the context to the cached RenderInfo and renders Label.
 * While Label is null, only the clear happens.
 */
using CoreGraphics;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp.Views.Mac;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
    public class SkiaLabelFrame : SKCanvasView
	{
        public SkiaLabelFrame(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

		void Initialize()
		{
			// Makes the canvas work in view points rather than backing pixels, so ScaleFactor
			// alone decides the zoom.
			IgnorePixelScaling = true;
		}

		float _scaleFactor = 1;
		protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
		{
			base.OnPaintSurface(e);
			e.Surface.Canvas.Clear();
			e.Surface.Canvas.Scale(ScaleFactor);
			
			if (Label != null)
			{
				var drawContext = DrawingContextFactory.CreateDrawingContext(e.Surface.Canvas, Resolution, true, true);
				var renderer = LabelFactory.CreateRenderer(Resolution);
				RenderInfo.DrawingContext = drawContext;
				renderer.Render(Label, RenderInfo);
			}
		}

		public ILabel<ILayoutManager> Label
		{
			get { return _label; }
			set { _label = value; }
		}
        ILabel<ILayoutManager> _label;

		public float ScaleFactor
		{
			get { return _scaleFactor; }
			set
			{
				_scaleFactor = value;
				// Dropping RenderInfo makes the next paint build a fresh one through the lazy
				// getter, and Refresh schedules that paint. Setting Label, by contrast, does not
				// request a redraw.
				RenderInfo = null;
				Refresh();
			}
		}
        void Refresh()
        {
            NeedsDisplay = true;
        }

        protected RenderInfo RenderInfo
        {
            get
            {
                if (_renderInfo == null)
                {
                    _renderInfo = new RenderInfo(null, true, false, false);
                }
                return _renderInfo;
            }
            set { _renderInfo = value; }
        }
        RenderInfo _renderInfo;

        protected IResolution Resolution
        {
            get
            {
                if (_resolution == null)
                {
                    _resolution = new Resolution();
                }
                return _resolution;
            }
        }
        IResolution _resolution;
    }
}
