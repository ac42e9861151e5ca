/*
 * Direction and placement options shared by the custom controls. EPopOverPlacement starts at zero,
 * so BottomCentered is its default value.
 */
namespace DYMO.DCDesktop.Mac.CustomControls
{
	public enum EOrientation
    {
        Horizontal,
        Vertical,
    }

    public enum EArrowOrientation
    {
        None,
        VerticalUp,
        VerticalDown,
        HorizontalRight,
        HorizontalLeft,
    }

	public enum EPopOverPlacement
	{
		BottomCentered = 0,
		BottomLeft,
		BottomRight,
		RightCentered,
		AboveCentered,
	}
}
