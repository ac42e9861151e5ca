/*
 * Canvas view that paints one label object with SkiaSharp, scaled by ScaleFactor, and repaints
 * when the object's content or layout size changes. Assigning LabelObject hooks those two events
 * to Refresh, which only marks the view as needing display. The drawing itself happens in
 * OnPaintSurface, with a new RenderInfo built for each paint. Barcode objects also get their
 * resolution hint updated on assignment and again on each PrinterChangedEvent, delivered on the
 * main thread.
 */
using System;
using AppKit;
using CoreGraphics;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp.Views.Mac;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{

	public class SkiaLabelObject : SKCanvasView
	{
		public SkiaLabelObject() : base()
		{
			Initialize();
		}
		public SkiaLabelObject(IntPtr handle) : base(handle)
		{
			Initialize();
		}
        public SkiaLabelObject(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

		void Initialize()
		{
			IgnorePixelScaling = true;
		}

		float _scaleFactor = 1;
		protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
		{
			base.OnPaintSurface(e);
			e.Surface.Canvas.Clear();
			e.Surface.Canvas.Scale(ScaleFactor);

			// Reads the property once so the null check and the render use the same object.
			var obj = LabelObject;
			if (obj != null)
			{
				var drawContext = DrawingContextFactory.CreateDrawingContext(e.Surface.Canvas, Resolution, true, true);
				var renderer = LabelFactory.CreateRenderer(Resolution);
				renderer.Render(obj, new RenderInfo(drawContext));
			}
		}

		ILabelObject _labelObject;
		public ILabelObject LabelObject
		{
			get { return _labelObject; }
			set
			{
				_labelObject = value;
				// The value must not be null; subscribing to its events would throw
				// NullReferenceException before anything else runs.
				_labelObject.ContentChanged += (object o, LabelObjectContentChangedEventArgs a) => Refresh();
				_labelObject.Layout.OnSizeChanged += (object o, ObjectLayoutChangedEventArgs a) => Refresh();
				if (_labelObject is IBarcodeObject)
				{
					BarcodeHelper.UpdateResolutionHint(_labelObject);
                    // Subscribes with the main-thread option and the string "LabelObject", so
                    // OnCurrentPrinterChanged runs on the UI thread.
                    ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value.GetEvent<PrinterChangedEvent>().Subscribe(OnCurrentPrinterChanged, EDYMOEventType.MainThread, "LabelObject");
				}
			}
		}
		public float ScaleFactor
		{
			get { return _scaleFactor; }
			set
			{
				_scaleFactor = value;
				// Clears the cached RenderInfo and marks the view for redraw so the new scale
				// takes effect on the next paint.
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
                    _renderInfo = new RenderInfo(null, true, false);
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

        void OnCurrentPrinterChanged(PrinterChange e)
        {
            // The type is checked again because LabelObject may have been replaced by a
            // non-barcode object after the subscription was made.
            if (_labelObject is IBarcodeObject)
                BarcodeHelper.UpdateResolutionHint(_labelObject);
        }
    }
}
