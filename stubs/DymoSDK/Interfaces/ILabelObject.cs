// Stands in for the maker's SDK over the label engine replacement: an object on a label, by name and kind.
namespace DymoSDK.Interfaces
{
    public interface ILabelObject
    {
        string Name { get; }

        TypeObject Type { get; }
    }
}
