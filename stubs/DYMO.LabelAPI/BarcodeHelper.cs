// Stands in for the label engine of the maker's SDK: fitting barcodes to the resolution of the printer they are for.
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public static class BarcodeHelper
    {
        /// <summary>The resolution (dpi) of the current printer; the app sets it when the printer changes (300 until then).</summary>
        public static uint PrinterDpi { get; set; } = 300;

        /// <summary>Hints a barcode object with PrinterDpi (other objects are left alone).</summary>
        public static void UpdateResolutionHint(ILabelObject labelObject)
        {
            if (labelObject is IBarcodeObject barcode) barcode.ResolutionHint = PrinterDpi;
        }

        /// <summary>Hints every barcode object of the label.</summary>
        public static void UpdateResolutionHint(ILabel<ILayoutManager> label)
        {
            foreach (ILabelObject o in label.LayoutManager.LabelObjects) UpdateResolutionHint(o);
        }
    }
}
