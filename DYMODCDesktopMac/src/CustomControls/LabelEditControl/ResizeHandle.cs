using AppKit;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	/// <summary>
	/// A handle at an edge or corner of a selected object; ResizeLine follows the frames of two of them.
	/// </summary>
	public class ResizeHandle : NSView
	{
	}
}
