// Stand-in for SkiaSharp.Views.Mac (SKCanvasView, SKPaintSurfaceEventArgs), the SkiaSharp view of the macOS SDK: the
// view paints for real, into an offscreen SkiaSharp surface of its size, whenever it is marked as needing display;
// Snapshot keeps the last painting (the host's screen).
using System;
using AppKit;
using CoreGraphics;
using SkiaSharp;

namespace SkiaSharp.Views.Mac
{
	public class SKPaintSurfaceEventArgs : EventArgs
	{
		public SKPaintSurfaceEventArgs (SKSurface surface, SKImageInfo info)
		{
			Surface = surface;
			Info = info;
		}

		public SKSurface Surface { get; }

		public SKImageInfo Info { get; }
	}

	public class SKCanvasView : NSView
	{
		public SKCanvasView () { }
		public SKCanvasView (IntPtr handle) : base (handle) { }
		public SKCanvasView (CGRect frame) : base (frame) { }

		public bool IgnorePixelScaling { get; set; }

		/// <summary>The size of the surface it paints into: its bounds, in pixels unless IgnorePixelScaling.</summary>
		public SKSize CanvasSize {
			get {
				var scale = IgnorePixelScaling ? 1 : (float)NSScreen.MainScreen.BackingScaleFactor;
				return new SKSize ((int)(Bounds.Width * scale), (int)(Bounds.Height * scale));
			}
		}

		public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

		/// <summary>The last painting, as the host's screen would show it; null before the first.</summary>
		public SKImage Snapshot { get; private set; }

		public override bool NeedsDisplay {
			get => base.NeedsDisplay;
			set {
				base.NeedsDisplay = value;
				if (value)
					DrawRect (Bounds);
			}
		}

		public override void DrawRect (CGRect dirtyRect)
		{
			var info = new SKImageInfo ((int)CanvasSize.Width, (int)CanvasSize.Height);
			base.NeedsDisplay = false;
			if (info.Width <= 0 || info.Height <= 0)
				return;
			using (var surface = SKSurface.Create (info)) {
				OnPaintSurface (new SKPaintSurfaceEventArgs (surface, info));
				Snapshot?.Dispose ();
				Snapshot = surface.Snapshot ();
			}
		}

		protected virtual void OnPaintSurface (SKPaintSurfaceEventArgs e)
		{
			PaintSurface?.Invoke (this, e);
		}
	}
}
