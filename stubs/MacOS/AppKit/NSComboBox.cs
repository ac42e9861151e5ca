// Stand-in for AppKit.NSComboBox, NSComboBoxDataSource and the combo box and text field delegate protocols of the
// macOS SDK: the values are kept; the delegate is a plain object whose [Export] methods the host would call.
using System;
using Foundation;

namespace AppKit
{
	public interface INSComboBoxDelegate { }

	public interface INSTextFieldDelegate { }

	public partial class NSComboBox : NSTextField
	{
		public NSComboBox () { }
		public NSComboBox (IntPtr handle) : base (handle) { }

		public virtual bool UsesDataSource { get; set; }

		public virtual NSComboBoxDataSource DataSource { get; set; }

		public virtual NSObject WeakDelegate { get; set; }

		public virtual nint SelectedIndex { get; set; } = -1;

		public virtual void SelectItem (nint itemIndex) => SelectedIndex = itemIndex;
	}

	public partial class NSComboBoxDataSource : NSObject
	{
		public virtual nint IndexOfItem (NSComboBox comboBox, string value) => -1;
		public virtual nint ItemCount (NSComboBox comboBox) => 0;
		public virtual NSObject ObjectValueForItem (NSComboBox comboBox, nint index) => null;
	}
}
