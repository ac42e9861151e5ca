using AppKit;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	/// <summary>
	/// A text field cell that draws its text centred in its height.
	/// </summary>
	public class VerticallyCenteredTextFieldCell : NSTextFieldCell
	{
	}
}
