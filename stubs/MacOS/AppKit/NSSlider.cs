// Stand-in for AppKit.NSSlider of the macOS SDK: a control with a value; moving it sends its action to its target.
// SlideTo is how a run moves it, as a user drags its knob.
using System;

namespace AppKit
{
	public partial class NSSlider : NSControl
	{
		public NSSlider () { }
		public NSSlider (IntPtr handle) : base (handle) { }

		public virtual double MinValue { get; set; }

		public virtual double MaxValue { get; set; } = 1;

		/// <summary>The knob dragged to that value (kept within MinValue and MaxValue): the value is set and the action sent.</summary>
		public void SlideTo (double value)
		{
			if (!Enabled)
				return;
			DoubleValue = Math.Max (MinValue, Math.Min (MaxValue, value));
			OnActivated ();
		}
	}
}
