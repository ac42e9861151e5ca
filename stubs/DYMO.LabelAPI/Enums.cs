// Stands in for the label engine of the maker's SDK: the enumerations of labels and their objects.
namespace DYMO.LabelAPI
{
    public enum ELabelOrientation { Landscape, Portrait }
    public enum EHorizAlignment { Left, Center, Right }
    public enum EVertAlignment { Top, Middle, Bottom }
    public enum ETextFitMode { None, AlwaysFit, ShrinkToFit }
    /// <summary>Written to label XML as Rotation0, Rotation90, ...</summary>
    public enum ERotation { Rotate0, Rotate90, Rotate180, Rotate270 }
    public enum EBarcodeType { Code128Auto, Code39, Codabar, EAN8, EAN13, UPCA, UPCE, ITF14, PDF417, PostNetCustom }
    public enum EBarcodeSize { Small, Medium, Large, ExtraLarge }
    public enum EBarcodeTextPosition { None, Top, Bottom }
    public enum EQRCodeType { Text, WebPage, Email, Phone, SMS, VCard }
    public enum EShapeType { Rectangle, Ellipse }
    public enum ELineType { HorizontalLine, VerticalLine }
    public enum EDashPattern { Solid, Dash, Dot, DashDot }
    public enum EImageScaleMode { Uniform, Fill, None }
}
