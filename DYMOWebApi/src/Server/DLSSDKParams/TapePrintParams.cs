namespace DYMO.WebApi.Server.DLSSDKParams
{
    /// <summary>
    /// The print parameters XML of a tape printer (root element TapePrintParams).
    /// </summary>
    public class TapePrintParams
    {
        public int Copies { get; set; }

        public ETapeCutMode TapeCutMode { get; set; }
    }
}
