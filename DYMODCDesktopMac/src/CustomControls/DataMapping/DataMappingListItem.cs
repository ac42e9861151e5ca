using System;
using AppKit;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.CustomControls.DataMapping
{
	/// <summary>
	/// A row of a data mapping list: a check box showing the item's text. Checking or unchecking it raises
	/// CheckedChanged.
	/// </summary>
	public class DataMappingListItem : NSView
	{
		readonly DYMOCheckBox _checkBox;

		public DataMappingListItem(CheckeableMappingItem item, CGRect frame) : base(frame)
		{
			ID = item.ItemID;
			_checkBox = new DYMOCheckBox(new CGRect(0, 0, frame.Width, frame.Height)) { Text = item.ItemTextDisplay, IsChecked = item.IsSelected };
			// Subscribed after the starting state is set, so only the user's changes are told.
			_checkBox.IsCheckedChanged += (s, e) => CheckedChanged?.Invoke(this, EventArgs.Empty);
			AddSubview(_checkBox);
		}

		public string ID { get; }

		public bool IsChecked => _checkBox.IsChecked;

		public event EventHandler CheckedChanged;
	}
}
