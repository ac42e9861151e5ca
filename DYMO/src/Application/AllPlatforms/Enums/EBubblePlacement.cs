/*
 * Placement options for a bubble, thirteen members with None first.
 */
namespace DYMO.Application.AllPlatforms.Enums
{
    public enum EBubblePlacement
    {
        None,
        BottomCentered,
        BottomLeftAligned,
        RightCentered,
        AboveCentered,
        Down,
        Up,
        Left,
        Right,
        Above,
        Top,
        Bottom,
        LeftLowerHelf
    }
}
