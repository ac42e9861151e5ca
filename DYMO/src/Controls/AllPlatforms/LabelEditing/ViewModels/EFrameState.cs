/*
 * Lists four states of a label object frame, from inactive through moving and resizing.
 */
namespace DYMO.Controls.AllPlatforms.LabelEditing.ViewModels
{
    public enum EFrameState
    {
        Inactive,
        Active,
        Moving,
        Resizing
    }
}
