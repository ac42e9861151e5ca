/*
 * Options for aligning objects on a label and reordering their stacking.
 */
namespace DYMO.DCDesktop.Mac.ViewModels
{
	public enum EAlignToLabel
	{
		Left, 
		Center,
		Right,
		Top,
		Middle,
		Bottom,
	}

	public enum EObjectArrange
	{
		BringForward,
		BringToFront,
		SendBackward,
		SendToBack,
	}
}
