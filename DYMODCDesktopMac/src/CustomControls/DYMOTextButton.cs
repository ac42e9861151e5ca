using System;
using System.Windows.Input;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Styles;
using AppKit;
using CoreGraphics;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	/// <summary>
	/// A text label that has mousehover and clicking functionality built into it to support a command
	/// </summary>
	[Register("DYMOTextButton")]
	public class DYMOTextButton : NSTextField
	{
		public ICommand Command { get; set; }

		public DYMOTextButton() : base()
		{
			Initialize();
		}

		public DYMOTextButton(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithFrame:")]
		public DYMOTextButton(CoreGraphics.CGRect frameRect) : base(frameRect)
		{
			Initialize();
		}

		private void Initialize()
		{
			this.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.Ocean);

			//Add tracking area to button to allow mouse detection
			var trackingArea = new NSTrackingArea(this.Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.ActiveAlways, this, null);
			AddTrackingArea(trackingArea);
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			NSCursor.PointingHandCursor.Set();
		}

		public override void MouseExited(NSEvent theEvent)
		{
			NSCursor.ArrowCursor.Set();
		}

		/// <summary>
		/// The click runs the command with a null parameter; CanExecute is not checked.
		/// </summary>
		public override void MouseDown(NSEvent theEvent)
		{
			Command?.Execute(null);
		}
	}
}
