// Stands in for the maker's SDK over the label engine replacement: a label type (paper), with a label on it.
namespace DymoSDK.Interfaces
{
    public interface IConsumable
    {
        string Name { get; }

        /// <summary>"LabelWriterPrinter" or "TapePrinter".</summary>
        string CompatiblePrinterType { get; }

        string XML { get; }

        byte[] Preview { get; }
    }
}
