/*
 * Whether a thumb resizes along X only, Y only, or Multi.
 */
namespace DYMO.Controls.AllPlatforms.LabelEditing
{
    public enum EThumbResizeType
    {
        XOnly,
        YOnly,
        Multi
    }
}
