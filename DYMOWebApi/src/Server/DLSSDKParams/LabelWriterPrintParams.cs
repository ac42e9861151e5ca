namespace DYMO.WebApi.Server.DLSSDKParams
{
    /// <summary>
    /// The print parameters XML of a LabelWriter printer (root element LabelWriterPrintParams).
    /// </summary>
    public class LabelWriterPrintParams
    {
        public int Copies { get; set; }

        public ERollSelection RollSelection { get; set; }

        public ELabelWriterPrintQuality PrintQuality { get; set; }
    }
}
