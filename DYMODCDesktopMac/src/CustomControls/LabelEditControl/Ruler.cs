using System;
using AppKit;
using CoreGraphics;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.LabelAPI;
using Foundation;
using SkiaSharp;
using SkiaSharp.Views.Mac;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	/// <summary>
	/// A ruler beside the label editor: in the user's units, at the editor's scale, following its offset. Hidden
	/// while the rulers are switched off. Its zero is where the label's edge sits in the editor (OffsetPoint); each
	/// unit (inch or centimetre) gets a long tick and its number, its halves a middle tick and its eighths (inches)
	/// or millimetres a short one, where they are far enough apart to be told apart.
	/// </summary>
	[Register("Ruler")]
	public class Ruler : SKCanvasView
	{
		const float MinTickSpacing = 3;

		EMeasurementType _units;
		float _scaleFactor = 1;
		DYMOPoint _offsetPoint;

		public Ruler()
		{
			IgnorePixelScaling = true;
		}

		public Ruler(IntPtr handle) : base(handle)
		{
			IgnorePixelScaling = true;
		}

		public EOrientation Orientation { get; set; }

		public EMeasurementType Units
		{
			get { return _units; }
			set { _units = value; NeedsDisplay = true; }
		}

		public float ScaleFactor
		{
			get { return _scaleFactor; }
			set { _scaleFactor = value; NeedsDisplay = true; }
		}

		public DYMOPoint OffsetPoint
		{
			get { return _offsetPoint; }
			set { _offsetPoint = value; NeedsDisplay = true; }
		}

		public bool IsVisible
		{
			get { return !Hidden; }
			set { Hidden = !value; }
		}

		/// <summary>Points per unit: the label's 96 per inch at the editor's scale; a centimetre is an inch over 2.54.</summary>
		public float PointsPerUnit => new Resolution().DPI * _scaleFactor / (_units == EMeasurementType.Metric ? 2.54f : 1);

		/// <summary>Ticks per unit: eighths of an inch or millimetres.</summary>
		int Divisions => _units == EMeasurementType.Metric ? 10 : 8;

		public override void SetFrameSize(CGSize newSize)
		{
			base.SetFrameSize(newSize);
			NeedsDisplay = true;
		}

		protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
		{
			base.OnPaintSurface(e);
			SKCanvas canvas = e.Surface.Canvas;
			canvas.Clear(SKColors.White);
			bool horizontal = Orientation == EOrientation.Horizontal;
			float length = horizontal ? e.Info.Width : e.Info.Height;
			float thickness = horizontal ? e.Info.Height : e.Info.Width;
			float zero = horizontal ? _offsetPoint.X : _offsetPoint.Y;
			float step = PointsPerUnit / Divisions;
			int every = step >= MinTickSpacing ? 1 : step * Divisions / 2 >= MinTickSpacing ? Divisions / 2 : Divisions;
			using (var line = new SKPaint { Color = SKColors.Gray, StrokeWidth = 1 })
			using (var font = new SKFont(SKFontManager.Default.MatchFamily(null) ?? SKTypeface.Default, 9))
			using (var text = new SKPaint { Color = SKColors.DimGray, IsAntialias = true })
			{
				int first = (int)Math.Floor(-zero / step);
				int last = (int)Math.Ceiling((length - zero) / step);
				for (int i = first; i <= last; i++)
				{
					if (i % every != 0)
						continue;
					float at = (float)Math.Floor(zero + i * step) + 0.5f;
					float tick = i % Divisions == 0 ? thickness : i % (Divisions / 2) == 0 ? thickness / 2 : thickness / 4;
					if (horizontal)
						canvas.DrawLine(at, thickness - tick, at, thickness, line);
					else
						canvas.DrawLine(thickness - tick, at, thickness, at, line);
					if (i % Divisions == 0)
					{
						string number = (i / Divisions).ToString();
						if (horizontal)
							canvas.DrawText(number, at + 2, font.Size, font, text);
						else
							canvas.DrawText(number, 1, at + font.Size + 1, font, text);
					}
				}
			}
		}
	}
}
