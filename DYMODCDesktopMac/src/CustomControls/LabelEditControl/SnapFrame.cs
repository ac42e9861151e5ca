/*
 * Overlay view that draws snap guide lines, each given by a SnapLineViewModel with two endpoints
 * in inches. Callers add, remove or clear view models and then call Refresh. DrawRect converts
 * every endpoint to scaled pixels through a Resolution built from the screen DPI and ScaleFactor.
 * It then strokes a 1-point line whose color depends on the kind of snap.
 */
using System.Collections.Generic;
using CoreGraphics;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;
using DYMO.Controls.AllPlatforms.SnapLines;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using LabelResolution = DYMO.LabelAPI.Resolution;
using AppKit;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	public class SnapFrame : NSView
    {
		float ScaleFactor;
		protected LabelResolution Resolution
		{
			get
			{
				if (_resolution == null)
				{
					// Built once from the screen DPI reported by IScreenResolutionFactory. Scale
					// is reassigned on each read, so it tracks ScaleFactor.
					var dpi = ServiceLocator.Instance.CreateTypeFromInterface<IScreenResolutionFactory>().ScreenResolution.DPI;
					_resolution = new LabelResolution(dpi, ScaleFactor);
				}
				_resolution.Scale = ScaleFactor;
				return _resolution;
			}
		}
		LabelResolution _resolution;
		List<SnapLineViewModel> Snaps { get; set; }
		SnapFrame() : base()
		{
			Snaps = new List<SnapLineViewModel>();
		}
		/// <summary>
		/// Chains to the private constructor, so every instance starts with a non-null, empty Snaps
		/// list.
		/// </summary>
		public SnapFrame(CGRect frame, float scaleFactor) : this()
		{
			Frame = frame;
			ScaleFactor = scaleFactor;
		}

		/// <summary>
		/// Changing the list does not redraw; call Refresh afterwards.
		/// </summary>
		public void AddSnap(SnapLineViewModel vm)
		{
			Snaps.Add(vm);
		}

		public void RemoveSnap(SnapLineViewModel vm)
		{
			if (Snaps == null || Snaps.Count == 0) return;
			Snaps.Remove(vm);
		}

        public void ClearSnap()
		{
			if (Snaps == null) return;
			Snaps.Clear();
		}

		public void Refresh()
		{
            NeedsDisplay = true;
        }

        public override void DrawRect (CGRect dirtyRect)
		{
            base.DrawRect (dirtyRect);
           
            DrawSnaps();
        }

		void DrawSnaps()
		{
			if (Snaps == null || Snaps.Count == 0) return;
			foreach (var snaparg in Snaps)
			{
				DrawLine(snaparg.Point1, snaparg.Point2, GetSnapLineColor(snaparg));
			}
		}

		void DrawLine(DYMOPoint pt1, DYMOPoint pt2, NSColor lineColor)
		{
			var path = new NSBezierPath();
			path.LineWidth = 1;
			lineColor.SetStroke();
			var cgpt1 = MacResolutionHelper.ToScaledPixelFromInches(pt1, Resolution);
			var cgpt2 = MacResolutionHelper.ToScaledPixelFromInches(pt2, Resolution);
			path.MoveTo(cgpt1.CGPoint());
			path.LineTo(cgpt2.CGPoint());
			path.Stroke();
			path.ClosePath();
		}

		NSColor GetSnapLineColor(SnapLineViewModel vm)
		{
			// Label-edge snaps take the warning color ahead of any other rule. TopToTop and
			// BottomToBottom alignments are green, and all other snaps use the default DYMO color.
			var linecolor = UIColors.DYMOColor;
			if (vm.Payload.IsLabelEdge)
			{
				linecolor = UIColors.Warning;
			}
			else if (vm.Payload.ResponderSnapLine == ESnapLine.TopToTop || vm.Payload.ResponderSnapLine == ESnapLine.BottomToBottom)
			{
				linecolor = UIColors.Green;
			}
			return linecolor;
		}
    }
}
