// Stands in for the maker's SDK over the label engine replacement: the kind of program that uses the SDK.
namespace DymoSDK.Enums
{
    public enum AppTypeSDK
    {
        SERVER
    }
}
