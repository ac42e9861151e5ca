// Stands in for the maker's SDK over the label engine replacement: the roll inserted in a 550 printer.
namespace DymoSDK.Interfaces
{
    public interface IConsumableInfo550Printer
    {
        /// <summary>The label name of the roll (e.g. Address30251).</summary>
        string Name { get; }
    }
}
