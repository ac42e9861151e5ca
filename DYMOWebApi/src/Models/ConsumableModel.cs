namespace DYMO.WebApi.Models
{
    /// <summary>
    /// A label as the api/addin endpoints take and give it: its XML, name, preview PNG and file.
    /// </summary>
    public class ConsumableModel
    {
        public string Name { get; set; }

        public string CompatiblePrinterType { get; set; }

        public string XML { get; set; }

        public byte[] Preview { get; set; }

        public string FilePath { get; set; }
    }
}
