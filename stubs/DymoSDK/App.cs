// Stands in for the maker's SDK over the label engine replacement: its start.
using DYMO.LabelAPI;
using DYMO.LabelAPI.Printers;

namespace DymoSDK
{
    public static class App
    {
        /// <summary>Reads the stand-in printers and the paper catalog, so that a missing list fails at the start.</summary>
        public static void Init()
        {
            _ = PrinterList.All.Count;
            _ = PaperCatalog.All.Count;
        }
    }
}
