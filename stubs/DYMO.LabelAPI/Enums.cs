// Stands in for the label engine of the maker's SDK: the enumerations of labels and their objects.
using System.ComponentModel.DataAnnotations;

namespace DYMO.LabelAPI
{
    public enum ELabelOrientation { Landscape, Portrait }
    public enum EHorizAlignment { Left, Center, Right, Middle = Center }
    public enum EVertAlignment { Top, Middle, Bottom }
    public enum ETextFitMode { None, AlwaysFit, ShrinkToFit }
    /// <summary>Written to label XML as Rotation0, Rotation90, ...</summary>
    public enum ERotation { Rotate0, Rotate90, Rotate180, Rotate270 }
    public enum EBarcodeType { Code128Auto, Code39, Codabar, EAN8, EAN13, UPCA, UPCE, ITF14, PDF417, PostNetCustom }
    public enum EBarcodeSize { Small, Medium, Large, ExtraLarge }
    public enum EBarcodeTextPosition { None, Top, Bottom }
    /// <summary>What a QR code holds; QR_DATA_TYPE_BIZCARD is the business card (vCard).</summary>
    public enum EQRCodeType { Text, WebPage, Email, Phone, SMS, VCard, QR_DATA_TYPE_BIZCARD = VCard }
    public enum EShapeType { Rectangle, Ellipse }
    public enum ELineType { HorizontalLine, VerticalLine }
    public enum EDashPattern { Solid, Dash, Dot, DashDot }
    public enum EImageScaleMode { Uniform, Fill, None }
    /// <summary>Text styles of a font; Bold, Italic and Underline are other names of FontBold, FontItalic and FontUnderline.</summary>
    public enum EFontStyle { FontBold, FontItalic, FontUnderline, Bold = FontBold, Italic = FontItalic, Underline = FontUnderline }
    /// <summary>Where contacts come from.</summary>
    public enum EContactMode { None, Dymo, Google, Outlook }

    /// <summary>Whether a barcode object's data can be encoded in its barcode type.</summary>
    public enum BarcodeError
    {
        [Display(Name = "No error")] NO_ERROR,
        [Display(Name = "Enter the barcode data.")] EMPTY_DATA,
        [Display(Name = "The data is not valid for this barcode type.")] INVALID_DATA,
    }
}
