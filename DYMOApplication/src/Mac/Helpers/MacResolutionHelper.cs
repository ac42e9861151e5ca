using CoreGraphics;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.PlatformSpecific;

namespace DYMO.Application.Mac.Helpers
{
	/// <summary>
	/// Converts label lengths in inches to view units at a resolution, and label points to Core Graphics points.
	/// </summary>
	public static class MacResolutionHelper
	{
		/// <summary>Inches to virtual (unscaled) points: DPI per inch.</summary>
		public static DYMOSize ToVirtualPointFromInch (DYMOSize size, IResolution resolution)
		{
			return new DYMOSize (size.Width * resolution.DPI, size.Height * resolution.DPI);
		}

		/// <summary>Inches to scaled pixels: DPI × Scale per inch.</summary>
		public static DYMOPoint ToScaledPixelFromInches (DYMOPoint pt, IResolution resolution)
		{
			return new DYMOPoint (pt.X.ToScaledPixelFromInches (resolution), pt.Y.ToScaledPixelFromInches (resolution));
		}

		public static CGPoint CGPoint (this DYMOPoint pt)
		{
			return new CGPoint (pt.X, pt.Y);
		}
	}
}
