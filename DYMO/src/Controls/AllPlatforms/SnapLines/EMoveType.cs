/*
 * Tells a move apart from a resize; these are its only two values.
 */
namespace DYMO.Controls.AllPlatforms.SnapLines
{
    public enum EMoveType
    {
        Move,
        Resize
    }
}
