namespace DYMO.WebApi.Server.FromFormParams
{
    /// <summary>
    /// The form fields of PrintLabel and PrintLabel2.
    /// </summary>
    public class PrintLabelParams
    {
        public string printerName { get; set; }

        public string printParamsXml { get; set; }

        public string labelXml { get; set; }

        public string labelSetXml { get; set; }
    }
}
