namespace DYMO.Controls.AllPlatforms.SnapLines
{
    /// <summary>
    /// First three are horizontal positions, last three vertical.
    /// </summary>
    public enum ESnapLine
    {
        Left,
        CenterH,
        Right,
        Top,
        CenterV,
        Bottom
    };
}
