using DymoSDK.Implementations;

namespace DYMO.WebApi.Models
{
    /// <summary>
    /// The body of preview-label, print-label and save-label: the label, its layout, the new text of its first text
    /// object and how to print it.
    /// </summary>
    public class LabelToPrintModel
    {
        public ConsumableModel Label { get; set; }

        public TextObjectData NewData { get; set; }

        public string Culture { get; set; }

        public bool IsVertical { get; set; }

        public bool IsLayoutChanged { get; set; }

        public string PrinterName { get; set; }

        public int Copies { get; set; }

        public int SelectedRoll { get; set; }
    }
}
