namespace DYMO.Controls.AllPlatforms.SnapLines
{
    /// <summary>
    /// First three are horizontal positions, next three vertical; TopToTop and BottomToBottom line a frame's top
    /// or bottom up with another frame's.
    /// </summary>
    public enum ESnapLine
    {
        Left,
        CenterH,
        Right,
        Top,
        CenterV,
        Bottom,
        TopToTop,
        BottomToBottom
    };
}
