// Stands in for the maker's SDK over the label engine replacement: the kinds of label objects.
namespace DymoSDK.Interfaces
{
    public enum TypeObject
    {
        TEXT,
        ADDRESS,
        BARCODE,
        QRCODE,
        IMAGE,
        SHAPE,
        LINE,
        DATETIME,
        COUNTER
    }
}
