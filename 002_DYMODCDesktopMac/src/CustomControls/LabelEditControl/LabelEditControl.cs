using System;
using AppKit;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	/// <summary>
	/// The label editor of the design page: the label it shows at ScaleFactor, scrolled by OffsetPoint inside the
	/// design page's scroll views. The one made last is CurrentLabelEditControl.
	/// </summary>
	[Register("LabelEditControl")]
	public class LabelEditControl : NSView
	{
		private DYMOPoint _offsetPoint;

		public LabelEditControl()
		{
			CurrentLabelEditControl = this;
		}

		public LabelEditControl(IntPtr handle) : base(handle)
		{
			CurrentLabelEditControl = this;
		}

		public static LabelEditControl CurrentLabelEditControl { get; private set; }

		public ILabel<ILayoutManager> Label { get; set; }

		public float ScaleFactor { get; set; } = 1;

		/// <summary>Where the label's top left corner sits in the editor; the rulers follow it.</summary>
		public DYMOPoint OffsetPoint
		{
			get { return _offsetPoint; }
			set
			{
				_offsetPoint = value;
				OffsetPointChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler OffsetPointChanged;

		public ScrollContentView ScrollContentView { get; set; }

		public NSLayoutConstraint ScrollViewWidthConstraint { get; set; }

		public NSScrollView ScrollMainView { get; set; }
	}
}
