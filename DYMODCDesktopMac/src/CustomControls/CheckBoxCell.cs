/*
 * An empty-titled, switch-style button cell whose IsChecked flag sets the cell state to On or Off;
 * each activation flips the flag, so the state follows it.
 */
using System;
using AppKit;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Foundation.Register("CheckBoxCell")]
	public class CheckBoxCell : NSButtonCell
	{
		private bool _isChecked;
		public bool IsChecked
		{
			get => _isChecked;
			set
			{
				_isChecked = value;
				State = value ? NSCellStateValue.On : NSCellStateValue.Off;
			}
		}
				
		public CheckBoxCell() : base()
		{
			BezelStyle = NSBezelStyle.RoundRect;
			SetButtonType(NSButtonType.Switch);
			Title = string.Empty;

			Activated += OnActivated;
		}

		private void OnActivated(object sender, EventArgs e)
		{
			IsChecked = !IsChecked;
		}
	}
}
