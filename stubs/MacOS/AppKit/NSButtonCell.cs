// Stand-in for AppKit.NSButtonCell of the macOS SDK: how a button shows its state (a checkbox or radio button shows
// it by its content, ShowsStateBy 1, and does not dim its image when disabled).
using System;
using Foundation;

namespace AppKit
{
	public partial class NSButtonCell : NSObject
	{
		public virtual bool ImageDimsWhenDisabled { get; set; } = true;

		public virtual nint ShowsStateBy { get; set; }
	}

	public partial class NSButton
	{
		NSButtonCell _cell;

		public virtual NSButtonCell Cell {
			get => _cell ?? (_cell = new NSButtonCell ());
			set => _cell = value;
		}
	}
}
