using System;
using AppKit;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.LabelAPI;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	/// <summary>
	/// A ruler beside the label editor: in the user's units, at the editor's scale, following its offset. Hidden
	/// while the rulers are switched off.
	/// </summary>
	[Register("Ruler")]
	public class Ruler : NSView
	{
		public Ruler()
		{
		}

		public Ruler(IntPtr handle) : base(handle)
		{
		}

		public EOrientation Orientation { get; set; }

		public EMeasurementType Units { get; set; }

		public float ScaleFactor { get; set; } = 1;

		public DYMOPoint OffsetPoint { get; set; }

		public bool IsVisible
		{
			get { return !Hidden; }
			set { Hidden = !value; }
		}
	}
}
