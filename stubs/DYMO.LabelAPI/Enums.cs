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
    public enum EBarcodeType
    {
        [Display(Name = "Code 128")] Code128Auto, [Display(Name = "Code 39")] Code39, [Display(Name = "Codabar")] Codabar,
        [Display(Name = "EAN-8")] EAN8, [Display(Name = "EAN-13")] EAN13, [Display(Name = "UPC-A")] UPCA, [Display(Name = "UPC-E")] UPCE,
        [Display(Name = "ITF-14")] ITF14, [Display(Name = "PDF417")] PDF417, [Display(Name = "POSTNET")] PostNetCustom
    }
    public enum EBarcodeSize { [Display(Name = "Small")] Small, [Display(Name = "Medium")] Medium, [Display(Name = "Large")] Large, [Display(Name = "Extra large")] ExtraLarge }
    public enum EBarcodeTextPosition { None, Top, Bottom }
    /// <summary>What a QR code holds; QR_DATA_TYPE_BIZCARD is the business card (vCard).</summary>
    public enum EQRCodeType
    {
        [Display(Name = "Text")] Text, [Display(Name = "Web page")] WebPage, [Display(Name = "E-mail")] Email,
        [Display(Name = "Phone number")] Phone, [Display(Name = "SMS")] SMS, [Display(Name = "Business card")] VCard,
        QR_DATA_TYPE_BIZCARD = VCard
    }
    public enum EShapeType { Rectangle, Ellipse }
    public enum ELineType { HorizontalLine, VerticalLine }
    public enum EDashPattern { Solid, Dash, Dot, DashDot }
    public enum EImageScaleMode { Uniform, Fill, None }
    /// <summary>Text styles of a font; Bold, Italic and Underline are other names of FontBold, FontItalic and FontUnderline.</summary>
    public enum EFontStyle { FontBold, FontItalic, FontUnderline, Bold = FontBold, Italic = FontItalic, Underline = FontUnderline }
    /// <summary>How a date/time object writes its date (the date/time pane lists them).</summary>
    public enum EDateFormat { ShortDate, LongDate, MonthDayYear, DayMonthYear, YearMonthDay }
    /// <summary>Where contacts come from; None is another name of Dymo (the address book's own lists).</summary>
    public enum EContactMode { Dymo, Google, Outlook, None = Dymo }

    /// <summary>Whether a barcode object's data can be encoded in its barcode type.</summary>
    public enum BarcodeError
    {
        [Display(Name = "No error")] NO_ERROR,
        [Display(Name = "Enter the barcode data.")] EMPTY_DATA,
        [Display(Name = "The data is not valid for this barcode type.")] INVALID_DATA,
    }
}
