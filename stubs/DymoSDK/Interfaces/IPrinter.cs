// Stands in for the maker's SDK over the label engine replacement: a printer as the web service lists it.
namespace DymoSDK.Interfaces
{
    public interface IPrinter
    {
        string Name { get; }

        string DriverName { get; }

        /// <summary>"LabelWriterPrinter" or "TapePrinter".</summary>
        string PrinterType { get; }

        bool IsConnected { get; }

        bool IsLocal { get; }

        bool IsAutoCutSupported { get; }

        bool IsTwinTurbo { get; }
    }
}
