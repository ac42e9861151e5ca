using System;
using AppKit;
using Foundation;

namespace DYMO.DCDesktop.Mac.Styles
{
	/// <summary>
	/// The title field at the top of an edit pane.
	/// </summary>
	[Register("TitleTextField")]
	public class TitleTextField : NSTextField
	{
		public TitleTextField(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public TitleTextField(NSCoder coder) : base(coder)
		{
		}
	}
}
