/*
 * Declares five plain enums of printer options with implicit values counting from zero, so an
 * unset field of any of them holds its first member.
 */
namespace DYMO.WebApi.Server.DLSSDKParams
{
    public enum ETapeAlignment
    {
        Center,
        Left,
        Right
    }

    public enum EFlowDirection
    {
        LeftToRight,
        RightToLeft
    }

    public enum ERollSelection
    {
        Auto,
        Left,
        Right
    }

    public enum ELabelWriterPrintQuality
    {
        Text,
        BarcodeAndGraphics,
        /// <summary>
        /// Auto is last here with value 2, so this enum defaults to Text rather than Auto, unlike
        /// ERollSelection.
        /// </summary>
        Auto
    }

    public enum ETapeCutMode
    {
        AutoCut,
        ChainMarks
    }
}
