/*
 * Names the two axes, X and Y, along which a snap can apply.
 */
namespace DYMO.Controls.AllPlatforms.SnapLines
{
    public enum ESnapDirection
    {
        X,
        Y
    }
}
