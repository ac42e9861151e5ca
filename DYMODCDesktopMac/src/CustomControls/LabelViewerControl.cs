/*
 * Draws a label preview with SkiaSharp, either scaled to fit the view or scaled by an explicit
 * factor, optionally mirrored, and centred whenever it fits. Assigning Label subscribes to its
 * LabelChanged event. Each change to the label, or to the scale, fit, mirror or size-limit
 * properties, calls Refresh, which only marks the view dirty. AppKit later calls OnPaintSurface,
 * which computes the scale and offset, wraps the surface canvas in a new drawing context and
 * passes the label with the cached RenderInfo to a newly built renderer. Setting ScaleFactor or
 * MaxContentSize runs AdjustScaleFactor, which can only shrink the factor so that
 * IntrinsicContentSize stays within the limit.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using DYMO.CrossPlatform.Services;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

using SkiaSharp;
using SkiaSharp.Views.Mac;
using DYMO.Application.Mac.Helpers;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Register("LabelViewerControl")]
    public class LabelViewerControl : SKCanvasView
    {
        #region Fields

        /// <summary>
        /// The label being previewed; while it is non-null, its LabelChanged event is wired to
        /// OnLabelChanged.
        /// </summary>
        private ILabel<ILayoutManager> _label;
        /// <summary>
        /// Multiplier from label points to view points, used only when ScaleToFit is false;
        /// AdjustScaleFactor may reduce it.
        /// </summary>
        private double _scaleFactor = 1;
        private bool _scaleToFit = true;
        private bool _showShadow = true;
        private bool _centerShadow;
        private bool _isMirrored;
        /// <summary>
        /// Upper bound for IntrinsicContentSize; a zero width or height leaves that axis unbounded.
        /// </summary>
        private CGSize _maxContentSize;
        /// <summary>
        /// Created lazily by the RenderInfo property and reset to null whenever a scaling input
        /// changes, so the next paint builds a new one.
        /// </summary>
        private RenderInfo _renderInfo;
        #endregion

        #region Constructor
        public LabelViewerControl() : base() { Initialize(); }
        public LabelViewerControl(IntPtr handle) : base(handle) { Initialize(); }
        [Export("initWithFrame:")]
        public LabelViewerControl(CGRect frameRect) : base(frameRect) { Initialize(); }

        private void Initialize()
        {
            // Skia then works in view points rather than backing-store pixels, so CanvasSize and
            // the scale math in OnPaintSurface are in points.
            IgnorePixelScaling = true;
            UpdateShadow();
        }
        #endregion

        #region Properties
        public ILabel<ILayoutManager> Label
        {
            get { return _label; }
            set
            {
                // The handler is detached from the old label first, so a replaced label no longer
                // triggers repaints of this view.
                if (_label != null)
                {
                    _label.LabelChanged -= OnLabelChanged;
                }
                _label = value;
                if (_label != null)
                {
                    // Updates the barcode resolution hint for the new label before the first
                    // repaint.
                    BarcodeHelper.UpdateResolutionHint(_label);
                    _label.LabelChanged += OnLabelChanged;
                }
                Refresh();
            }
        }

        /// <summary>
        /// Runs on every label edit to keep the barcode hint current and schedule a redraw.
        /// </summary>
        private void OnLabelChanged(object sender, EventArgs args)
        {
            BarcodeHelper.UpdateResolutionHint(_label);
            Refresh();
        }

         /// <summary>
         /// Shrinks _scaleFactor until the preferred size fits MaxContentSize, using whichever axis
         /// overshoots more. For example, a preferred size of 800x300 against a limit of 400x300
         /// gives widthScale 2 and heightScale 1, so the factor is halved. A ratio of 1 or less, a
         /// null label (empty size) or a zero limit leaves the factor unchanged. In fit mode the
         /// preferred size is the frame size, so the frame drives the ratio.
         /// </summary>
         void AdjustScaleFactor()
        {
            var preferredSize = IntrinsicContentSize;
            double widthScale = 1;
            if (MaxContentSize.Width > 0)
            {
                widthScale = preferredSize.Width / MaxContentSize.Width;
            }
            double heightScale = 1;
            if (MaxContentSize.Height > 0)
            {
                heightScale = preferredSize.Height / MaxContentSize.Height;
            }
            double ratio = Math.Max(widthScale, heightScale);
            if (ratio > 1)
            {
                // The divisor is applied to whatever factor is in place, so calls made from the
                // MaxContentSize setter work on the current factor, not on a fresh value.
                _scaleFactor /= ratio;
            }
        }

        public double ScaleFactor
        {
            get { return _scaleFactor; }
            set
            {
                // Stored before AdjustScaleFactor because IntrinsicContentSize reads ScaleFactor
                // to compute the preferred size.
                _scaleFactor = value;
                AdjustScaleFactor();
                RenderInfo = null;
                Refresh();
            }
        }

        public bool ScaleToFit
        {
            get { return _scaleToFit; }
            set
            {
                _scaleToFit = value;
                RenderInfo = null;
                Refresh();
            }
        }

        public bool ShowShadow
        {
            get { return _showShadow; }
            set
            {
                _showShadow = value;
                // Only stores the flag and calls UpdateShadow; no redraw is requested here.
                UpdateShadow();
            }
        }

        public bool CenterShadow
        {
            get { return _centerShadow; }
            set
            {
                _centerShadow = value;
                UpdateShadow();
            }
        }

        public bool IsMirrored
        {
            get { return _isMirrored;}
            set
            {
                _isMirrored = value;
                // Mirroring changes only the paint transform, so RenderInfo is kept.
                Refresh();
            }
        }

        public CGSize MaxContentSize
        {
            get => _maxContentSize;
            set {
                _maxContentSize = value; 
                // Applies the new limit to the factor already in place.
                AdjustScaleFactor();
                RenderInfo = null;
                Refresh();
            }
        }

        #endregion

        #region Methods
        private void UpdateShadow()
        {

        }

        /// <summary>
        /// Marks the view dirty; AppKit calls OnPaintSurface on its next display pass, so several
        /// property changes in a row produce a single paint.
        /// </summary>
        private void Refresh()
        {
            NeedsDisplay = true;
        }
        #endregion

        #region Rendering

        /// <summary>
        /// Builds a new renderer on every access and binds it to the current Label and a new
        /// Resolution.
        /// </summary>
        protected ILabelRenderer LabelRenderer
        {
            get
            {
                var renderer = LabelFactory.CreateRenderer(Resolution);
                renderer.Label = Label;
                return renderer;
            }
        }

        /// <summary>
        /// Created on first read with drawLabel true and transparent false; its DrawingContext is
        /// replaced on every paint.
        /// </summary>
        protected RenderInfo RenderInfo { 
            get{
                if (_renderInfo is null)
				{
                    _renderInfo = new RenderInfo(null, drawLabel: true, transparent: false);
                }
                return _renderInfo;
            }

            set => _renderInfo = value;
        }

        /// <summary>
        /// Returns a new default Resolution on every access, so SizeOfLabel, the renderer and the
        /// drawing context each get their own instance.
        /// </summary>
        protected IResolution Resolution
        {
            get
            {
                var resolution = new Resolution();
                return resolution;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Returns an empty size when there is no label, the current frame size in fit mode, and
        /// otherwise the label's point size times ScaleFactor. For example, a 200x100 label at
        /// factor 1.5 gives 300x150.
        /// </summary>
        public override CoreGraphics.CGSize IntrinsicContentSize
        {
            get
            {
                if (Label == null)
                {
                    return CGSize.Empty;
                }
                if (ScaleToFit)
                {
                    return Frame.Size;
                }
                return new CoreGraphics.CGSize(SizeOfLabel.Width * ScaleFactor, SizeOfLabel.Height * ScaleFactor);
            }
        }

        // override OnPaintSurface to draw content
        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e) {
            base.OnPaintSurface(e);
            
            // we must have a label!
            if (Label == null) {
                return;
            }
            
            // get the size of the label
            var size = SizeOfLabel;
            
            // determine scaling normalization
            var normalization = ScaleFactor;
            // Fit mode uses the smaller axis ratio, so the whole label fits without distortion.
            // For example, a 600x100 label on a 300x100 canvas gives ratios 0.5 and 1 and a
            // normalization of 0.5, which yields a 300x50 drawing offset 25 points down.
            if (ScaleToFit) {
                // account for the screen size (for Photographic Paper)
                var normalWidth = CanvasSize.Width / size.Width;
                var normalHeight = CanvasSize.Height / size.Height;
                var normal = Math.Min(normalWidth, normalHeight);
                normalization = normal;
            }
            
            // account for scale changes
            var scale =new DYMOSize(size.Width * (float)normalization, size.Height * (float)normalization);
            
            // center the image
            var offsetX = (float)Math.Max(0, (CanvasSize.Width - scale.Width ) / 2);
            // Both offsets are clamped at zero, so a label larger than the canvas is anchored at
            // the top-left corner instead of centred.
            var offsetY = (float)Math.Max(0, (CanvasSize.Height - scale.Height) / 2);
            
            // clear
            e.Surface.Canvas.Clear();
            // Pairs with the Restore after rendering, so the mirror, translate and scale
            // transforms don't leak into the next paint.
            e.Surface.Canvas.Save();
            
            if (IsMirrored)
            {
                // Flips horizontally about the canvas centre line before translating and scaling,
                // so the whole positioned label is mirrored and stays centred.
                e.Surface.Canvas.Scale(-1f, 1f, CanvasSize.Width / 2, 0f);
            }
            
            // position
            e.Surface.Canvas.Translate(offsetX, offsetY);
            // Scale comes after Translate, so the offsets are in canvas points while the renderer
            // draws in unscaled label points.
            e.Surface.Canvas.Scale((float)normalization);
            
            // draw the label
            RenderInfo.DrawingContext = DrawingContextFactory.CreateDrawingContext(e.Surface.Canvas, Resolution, antiAliasingEnabled: true, subPixelAntiAliasingEnabled: true);
            // The drawing context is rebuilt on each paint, so the renderer draws onto this
            // surface's canvas with the transforms set above.
            LabelRenderer.Render(Label, RenderInfo);

            // done
            e.Surface.Canvas.Restore();
        }

        /// <summary>
        /// Converts the label's size from inches to virtual points using a Resolution; Label must
        /// be non-null, which both callers check first.
        /// </summary>
        private DYMOSize SizeOfLabel {
            get {
                var size = Label.LabelSize;
                size = MacResolutionHelper.ToVirtualPointFromInch(size, Resolution);
                return size;
            }
        }

        #endregion
    }
}
