// Stands in for the label engine of the maker's SDK: the label, its layout managers and its objects.
using System;
using System.Collections.Generic;
using System.Xml;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>A label or object with a border (its thickness in points).</summary>
    public interface ISupportsBorder
    {
        bool ShowBorder { get; set; }
        float BorderThickness { get; set; }
        EDashPattern BorderStyle { get; set; }
        IDYMOBrush BorderColor { get; set; }
    }

    public interface ILabel<out T> : ISupportsBorder where T : ILayoutManager
    {
        T LayoutManager { get; }
        ILabelInfo<IPaperInfo> LabelInfo { get; }
        /// <summary>The label's size in inches, as shown in its orientation.</summary>
        DYMOSize LabelSize { get; }
        ELabelOrientation Orientation { get; set; }
        /// <summary>The printable area in inches, where objects may sit.</summary>
        DYMORect LayoutBounds { get; }
        event EventHandler LabelChanged;
    }

    public interface ILayoutManager
    {
        IList<ILabelObject> LabelObjects { get; }
    }

    public interface IDynamicLayoutManager : ILayoutManager
    {
        void Move(ILabelObject labelObject, DYMOPoint location);
        void ReSize(ILabelObject labelObject, DYMOSize size);
    }

    /// <summary>A dynamic layout whose label grows to hold its objects.</summary>
    public interface IGrowingDynamicLayoutManager : IDynamicLayoutManager
    {
        /// <summary>Grows the layout to hold the rectangle and all objects; null fits the layout to the objects.</summary>
        void GrowLayoutToContain(DYMORect rect);
    }

    /// <summary>The layout of continuous paper (tape): the label's length follows its content.</summary>
    public interface IContinuousLayoutManager : ILayoutManager
    {
    }

    public interface IDYMOXMLSerializable
    {
        void Serialize(XmlWriter writer);
    }

    public interface ILabelObject : IDYMOXMLSerializable, ISupportsBorder
    {
        string Name { get; set; }
        ObjectLayout Layout { get; }
        IDYMOBrush BackgroundBrush { get; set; }
        IDYMOBrush StrokeBrush { get; set; }
        IDYMOBrush FillBrush { get; set; }
        ERotation Rotation { get; set; }
        DYMOThickness Margin { get; set; }
        event EventHandler<LabelObjectContentChangedEventArgs> ContentChanged;
    }

    public interface ITextObject : ILabelObject
    {
        DYMOFormattedText FormattedText { get; set; }
        ETextFitMode FitMode { get; set; }
        EHorizAlignment HorizontalAlignment { get; set; }
        EVertAlignment VerticalAlignment { get; set; }
        bool IsVertical { get; set; }
    }

    public interface IAddressObject : ITextObject
    {
    }

    public interface IBarcodeObject : ILabelObject
    {
        EBarcodeType BarcodeType { get; set; }
        DataString Data { get; set; }
        EBarcodeSize BarcodeSize { get; set; }
        EBarcodeTextPosition TextPosition { get; set; }
        FontInfo FontInfo { get; set; }
        EHorizAlignment HorizontalAlignment { get; set; }
        BarcodeError BarcodeError { get; }
        uint ResolutionHint { get; set; }
    }

    public interface IQRCodeObject : ILabelObject
    {
        EQRCodeType QRDataType { get; set; }
        EBarcodeSize BarcodeSize { get; set; }
        DataString Data { get; set; }
        IDataHolder DataHolder { get; }
    }

    public interface IImageObject : ILabelObject
    {
        /// <summary>The image file's bytes (PNG, JPEG, ...).</summary>
        byte[] ImageData { get; set; }
        EImageScaleMode ScaleMode { get; set; }
        EHorizAlignment HorizontalAlignment { get; set; }
        EVertAlignment VerticalAlignment { get; set; }
    }

    public interface IShapeObject : ILabelObject
    {
        EShapeType ShapeType { get; set; }
        bool RotationEnabled { get; }
        float StrokeWidth { get; set; }
        EDashPattern DashPattern { get; set; }
    }

    public interface ILineObject : ILabelObject
    {
        ELineType LineType { get; set; }
        float StrokeWidth { get; set; }
        EDashPattern DashPattern { get; set; }
    }

    /// <summary>Base of the objects that print a text in one font: date/time and counter.</summary>
    public interface ISimpleTextObject : ILabelObject
    {
        string Prefix { get; set; }
        string Postfix { get; set; }
        FontInfo FontInfo { get; set; }
        EHorizAlignment HorizontalAlignment { get; set; }
        EVertAlignment VerticalAlignment { get; set; }
        ETextFitMode FitMode { get; set; }
        bool IsVertical { get; set; }
        /// <summary>The text as it prints now.</summary>
        string Text { get; }
    }

    public interface IDateTimeObject : ISimpleTextObject
    {
        /// <summary>A .NET date/time format string.</summary>
        string Format { get; set; }
    }

    public interface ICounterObject : ISimpleTextObject
    {
        int StartAt { get; set; }
        int Increment { get; set; }
        bool PrintLeadingZeros { get; set; }
        /// <summary>Digits printed when PrintLeadingZeros is set.</summary>
        int TextWidth { get; set; }
        /// <summary>The text of the counter after the given number of labels printed before it.</summary>
        string TextAt(int labelIndex);
    }
}
