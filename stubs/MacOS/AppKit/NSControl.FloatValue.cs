// Stand-in for AppKit (macOS SDK): NSControl's float value, which the margin fields of the edit panes bind.
namespace AppKit
{
	public partial class NSControl
	{
		public virtual float FloatValue {
			get => (float)DoubleValue;
			set => DoubleValue = value;
		}
	}
}
