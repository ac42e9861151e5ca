namespace DYMO.DCDesktop.Mac.CustomControls
{
    /// <summary>
    /// A menu item whose view shows a hover highlight; entering one clears the highlight on the others.
    /// </summary>
    public interface ISelectableMenuItem
    {
    }
}
