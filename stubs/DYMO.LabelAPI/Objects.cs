// Stands in for the label engine of the maker's SDK: the objects on a label and their label XML.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public class LabelObjectContentChangedEventArgs : EventArgs { }

    public class ObjectLayoutChangedEventArgs : EventArgs { }

    /// <summary>Where an object sits on its label, in inches.</summary>
    public class ObjectLayout
    {
        private DYMOPoint _location;
        private DYMOSize _size;
        public DYMOPoint Location { get => _location; set { _location = value; OnLocationChanged?.Invoke(this, new ObjectLayoutChangedEventArgs()); } }
        public DYMOSize Size { get => _size; set { _size = value; OnSizeChanged?.Invoke(this, new ObjectLayoutChangedEventArgs()); } }
        public DYMORect Rect => new DYMORect(Location, Size);
        public event EventHandler<ObjectLayoutChangedEventArgs> OnLocationChanged;
        public event EventHandler<ObjectLayoutChangedEventArgs> OnSizeChanged;
    }

    /// <summary>
    /// Base of every label object. Its XML element holds Name, Brushes, Rotation, OutlineThickness,
    /// IsOutlined, BorderStyle and Margin, then the kind's own elements, then ObjectLayout.
    /// </summary>
    public abstract class LabelObject : ILabelObject, INotifyPropertyChanged
    {
        private string _name;
        private IDYMOBrush _background = Brushes.Transparent, _border = Brushes.Black, _stroke = Brushes.Black, _fill = Brushes.Transparent;
        private ERotation _rotation;
        private bool _showBorder;
        private float _borderThickness = 1;
        private EDashPattern _borderStyle;
        private DYMOThickness _margin = new DYMOThickness();

        protected LabelObject(string name) { _name = name; _margin.PropertyChanged += OnMarginChanged; }

        public string Name { get => _name; set => Set(ref _name, value); }
        public ObjectLayout Layout { get; } = new ObjectLayout();
        public IDYMOBrush BackgroundBrush { get => _background; set => Set(ref _background, value); }
        public IDYMOBrush BorderColor { get => _border; set => Set(ref _border, value); }
        public IDYMOBrush StrokeBrush { get => _stroke; set => Set(ref _stroke, value); }
        public IDYMOBrush FillBrush { get => _fill; set => Set(ref _fill, value); }
        public ERotation Rotation { get => _rotation; set => Set(ref _rotation, value); }
        public bool ShowBorder { get => _showBorder; set => Set(ref _showBorder, value); }
        public float BorderThickness { get => _borderThickness; set => Set(ref _borderThickness, value); }
        /// <summary>Inside the object's box, in inches; a change of a side redraws the object.</summary>
        public DYMOThickness Margin
        {
            get => _margin;
            set
            {
                _margin.PropertyChanged -= OnMarginChanged;
                Set(ref _margin, value ?? new DYMOThickness());
                _margin.PropertyChanged += OnMarginChanged;
            }
        }

        private void OnMarginChanged(object sender, PropertyChangedEventArgs e) => OnContentChanged();
        public EDashPattern BorderStyle { get => _borderStyle; set => Set(ref _borderStyle, value); }

        public event EventHandler<LabelObjectContentChangedEventArgs> ContentChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            OnContentChanged();
        }

        protected void OnContentChanged() => ContentChanged?.Invoke(this, new LabelObjectContentChangedEventArgs());

        protected void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>Sets a font field, the object redrawing on any later change of the font itself.</summary>
        protected void SetFont(ref FontInfo field, FontInfo value, [CallerMemberName] string propertyName = null)
        {
            if (field != null) field.PropertyChanged -= OnFontChanged;
            if (value != null) value.PropertyChanged += OnFontChanged;
            Set(ref field, value, propertyName);
        }

        protected void OnFontChanged(object sender, PropertyChangedEventArgs e) => OnContentChanged();

        protected abstract string ElementName { get; }
        protected abstract void WriteContent(XmlWriter w);
        protected abstract void ReadContent(XElement e);

        public void Serialize(XmlWriter w)
        {
            w.WriteStartElement(ElementName);
            w.Write("Name", Name);
            w.WriteStartElement("Brushes");
            w.WriteBrush("BackgroundBrush", BackgroundBrush);
            w.WriteBrush("BorderBrush", BorderColor);
            w.WriteBrush("StrokeBrush", StrokeBrush);
            w.WriteBrush("FillBrush", FillBrush);
            w.WriteEndElement();
            w.Write("Rotation", "Rotation" + Rotation.ToString().Substring("Rotate".Length));
            w.Write("OutlineThickness", BorderThickness);
            w.Write("IsOutlined", ShowBorder);
            w.Write("BorderStyle", LabelXml.LineStyle(BorderStyle));
            w.WriteStartElement("Margin");
            w.WriteStartElement("DYMOThickness");
            w.WriteAttributeString("Left", LabelXml.F(Margin.Left));
            w.WriteAttributeString("Top", LabelXml.F(Margin.Top));
            w.WriteAttributeString("Right", LabelXml.F(Margin.Right));
            w.WriteAttributeString("Bottom", LabelXml.F(Margin.Bottom));
            w.WriteEndElement();
            w.WriteEndElement();
            WriteContent(w);
            w.WriteRect("ObjectLayout", Layout.Location, Layout.Size);
            w.WriteEndElement();
        }

        /// <summary>Reads one object element of label XML; null for an unknown kind.</summary>
        public static ILabelObject Read(XElement e)
        {
            string name = e.Str("Name");
            LabelObject o = e.Name.LocalName switch
            {
                "TextObject" => new TextObject(name),
                "AddressObject" => new AddressObject(name),
                "BarcodeObject" => new BarcodeObject(name),
                "QRCodeObject" => new QRCodeObject(name),
                "ImageObject" => new ImageObject(name),
                "ShapeObject" => new ShapeObject(name),
                "LineObject" => new LineObject(name),
                "DateTimeObject" => new DateTimeObject(name),
                "CounterObject" => new CounterObject(name),
                _ => null
            };
            if (o == null) return null;
            XElement b = e.Element("Brushes");
            o._background = b.Brush("BackgroundBrush", o._background);
            o._border = b.Brush("BorderBrush", o._border);
            o._stroke = b.Brush("StrokeBrush", o._stroke);
            o._fill = b.Brush("FillBrush", o._fill);
            Enum.TryParse(e.Str("Rotation", "Rotation0").Replace("Rotation", "Rotate"), out o._rotation);
            o._borderThickness = e.Float("OutlineThickness", 1);
            o._showBorder = e.Bool("IsOutlined");
            o._borderStyle = LabelXml.LineStyle(e.Str("BorderStyle", "SolidLine"));
            XElement m = e.Element("Margin")?.Element("DYMOThickness");
            float A(string n) => m?.Attribute(n) is XAttribute a ? LabelXml.ParseF(a.Value) : 0;
            o.Margin = new DYMOThickness(A("Left"), A("Top"), A("Right"), A("Bottom"));
            o.ReadContent(e);
            DYMORect r = e.Rect("ObjectLayout");
            o.Layout.Location = r.Location;
            o.Layout.Size = r.Size;
            return o;
        }
    }

    public static class LabelObjectFactory
    {
        /// <summary>Reads the object element the reader is on (label XML); null for an unknown kind.</summary>
        public static ILabelObject Create(XmlReader reader) => LabelObject.Read((XElement)XNode.ReadFrom(reader));
    }

    public class TextObject : LabelObject, ITextObject
    {
        private DYMOFormattedText _formattedText = new DYMOFormattedText();
        public TextObject(string name) : base(name) { }
        protected override string ElementName => "TextObject";
        public DYMOFormattedText FormattedText { get => _formattedText; set => Set(ref _formattedText, value ?? new DYMOFormattedText()); }
        public ETextFitMode FitMode { get => _formattedText.FitMode; set { _formattedText.FitMode = value; OnContentChanged(); } }
        public EHorizAlignment HorizontalAlignment { get => _formattedText.HorizontalAlignment; set { _formattedText.HorizontalAlignment = value; OnContentChanged(); } }
        public EVertAlignment VerticalAlignment { get => _formattedText.VerticalAlignment; set { _formattedText.VerticalAlignment = value; OnContentChanged(); } }
        public bool IsVertical { get => _formattedText.IsVertical; set { _formattedText.IsVertical = value; OnContentChanged(); } }

        protected override void WriteContent(XmlWriter w)
        {
            w.Write("HorizontalAlignment", HorizontalAlignment);
            w.Write("VerticalAlignment", VerticalAlignment);
            w.Write("FitMode", FitMode);
            w.Write("IsVertical", IsVertical);
            w.WriteFormattedText(FormattedText);
        }

        protected override void ReadContent(XElement e) => _formattedText = e.FormattedText();
    }

    /// <summary>A text object that holds a postal address.</summary>
    public class AddressObject : TextObject, IAddressObject
    {
        public AddressObject(string name) : base(name) { }
        protected override string ElementName => "AddressObject";
    }

    public class BarcodeObject : LabelObject, IBarcodeObject
    {
        private EBarcodeType _type = EBarcodeType.Code128Auto;
        private DataString _data = new DataString();
        private EBarcodeSize _size = EBarcodeSize.Medium;
        private EBarcodeTextPosition _textPosition = EBarcodeTextPosition.Bottom;
        private FontInfo _font = new FontInfo();
        private EHorizAlignment _align = EHorizAlignment.Center;
        public BarcodeObject(string name) : base(name) { _font.PropertyChanged += OnFontChanged; }
        protected override string ElementName => "BarcodeObject";
        public EBarcodeType BarcodeType { get => _type; set { Set(ref _type, value); RaisePropertyChanged(nameof(BarcodeError)); } }
        public DataString Data { get => _data; set { Set(ref _data, value); RaisePropertyChanged(nameof(BarcodeError)); } }
        private uint _resolutionHint;
        /// <summary>The resolution (dpi) of the printer the barcode is for: its bars are drawn in whole printer dots; 0 for none.</summary>
        public uint ResolutionHint { get => _resolutionHint; set { if (_resolutionHint != value) Set(ref _resolutionHint, value); } }
        /// <summary>Whether Data can be encoded in BarcodeType.</summary>
        public BarcodeError BarcodeError => string.IsNullOrEmpty(_data?.Text) ? BarcodeError.EMPTY_DATA : LabelRenderer.CanEncode(this) ? BarcodeError.NO_ERROR : BarcodeError.INVALID_DATA;
        public EBarcodeSize BarcodeSize { get => _size; set => Set(ref _size, value); }
        public EBarcodeTextPosition TextPosition { get => _textPosition; set => Set(ref _textPosition, value); }
        public FontInfo FontInfo { get => _font; set => SetFont(ref _font, value); }
        public EHorizAlignment HorizontalAlignment { get => _align; set => Set(ref _align, value); }

        protected override void WriteContent(XmlWriter w)
        {
            w.Write("BarcodeType", BarcodeType);
            w.WriteData(Data);
            w.Write("BarcodeSize", BarcodeSize);
            w.Write("TextPosition", TextPosition);
            w.Write("HorizontalAlignment", HorizontalAlignment);
            w.WriteFont(FontInfo);
        }

        protected override void ReadContent(XElement e)
        {
            _type = e.Enum("BarcodeType", _type);
            _data = e.Data();
            _size = e.Enum("BarcodeSize", _size);
            _textPosition = e.Enum("TextPosition", _textPosition);
            _align = e.Enum("HorizontalAlignment", _align);
            SetFont(ref _font, e.Font());
        }
    }

    public class QRCodeObject : LabelObject, IQRCodeObject
    {
        private EQRCodeType _type;
        private DataString _data = new DataString();
        public QRCodeObject(string name) : base(name) { }
        protected override string ElementName => "QRCodeObject";
        private DataHolder _dataHolder;
        private EBarcodeSize _size = EBarcodeSize.ExtraLarge;
        /// <summary>How much of its box the code fills (Small half of it, ExtraLarge all).</summary>
        public EBarcodeSize BarcodeSize { get => _size; set => Set(ref _size, value); }
        public EQRCodeType QRDataType { get => _type; set { _dataHolder = null; Set(ref _type, value); } }
        public DataString Data { get => _data; set { _dataHolder = null; Set(ref _data, value); } }
        /// <summary>The entry form of QRDataType, its fields read from Data; setting a field rewrites Data.</summary>
        public IDataHolder DataHolder => _dataHolder ??= LabelAPI.DataHolder.For(this);

        internal void SetDataFromHolder(string text) => Set(ref _data, new DataString(text), nameof(Data));

        protected override void WriteContent(XmlWriter w)
        {
            w.Write("QRDataType", QRDataType);
            w.Write("BarcodeSize", BarcodeSize);
            w.WriteData(Data);
        }

        protected override void ReadContent(XElement e)
        {
            _type = e.Enum("QRDataType", _type);
            _size = e.Enum("BarcodeSize", _size);
            _data = e.Data();
        }
    }

    public class ImageObject : LabelObject, IImageObject
    {
        private byte[] _image;
        private EImageScaleMode _scale;
        private EHorizAlignment _hAlign = EHorizAlignment.Center;
        private EVertAlignment _vAlign = EVertAlignment.Middle;
        public ImageObject(string name) : base(name) { }
        protected override string ElementName => "ImageObject";
        public byte[] ImageData { get => _image; set => Set(ref _image, value); }
        public EImageScaleMode ScaleMode { get => _scale; set => Set(ref _scale, value); }
        public EHorizAlignment HorizontalAlignment { get => _hAlign; set => Set(ref _hAlign, value); }
        public EVertAlignment VerticalAlignment { get => _vAlign; set => Set(ref _vAlign, value); }

        protected override void WriteContent(XmlWriter w)
        {
            w.Write("ScaleMode", ScaleMode);
            w.Write("HorizontalAlignment", HorizontalAlignment);
            w.Write("VerticalAlignment", VerticalAlignment);
            w.Write("ImageData", ImageData == null ? "" : Convert.ToBase64String(ImageData));
        }

        protected override void ReadContent(XElement e)
        {
            _scale = e.Enum("ScaleMode", _scale);
            _hAlign = e.Enum("HorizontalAlignment", _hAlign);
            _vAlign = e.Enum("VerticalAlignment", _vAlign);
            string data = e.Str("ImageData");
            _image = data.Length == 0 ? null : Convert.FromBase64String(data);
        }
    }

    public class ShapeObject : LabelObject, IShapeObject
    {
        private EShapeType _shape;
        private float _strokeWidth = 1;
        private EDashPattern _dash;
        public ShapeObject(string name) : base(name) { }
        protected override string ElementName => "ShapeObject";
        public EShapeType ShapeType { get => _shape; set => Set(ref _shape, value); }
        /// <summary>Shapes turn with their box like every object.</summary>
        public bool RotationEnabled => true;
        /// <summary>In points.</summary>
        public float StrokeWidth { get => _strokeWidth; set => Set(ref _strokeWidth, value); }
        public EDashPattern DashPattern { get => _dash; set => Set(ref _dash, value); }

        protected override void WriteContent(XmlWriter w)
        {
            w.Write("ShapeType", ShapeType);
            w.Write("StrokeWidth", StrokeWidth);
            w.Write("DashPattern", DashPattern);
        }

        protected override void ReadContent(XElement e)
        {
            _shape = e.Enum("ShapeType", _shape);
            _strokeWidth = e.Float("StrokeWidth", 1);
            _dash = e.Enum("DashPattern", _dash);
        }
    }

    public class LineObject : LabelObject, ILineObject
    {
        private ELineType _line;
        private float _strokeWidth = 1;
        private EDashPattern _dash;
        public LineObject(string name) : base(name) { }
        protected override string ElementName => "LineObject";
        public ELineType LineType { get => _line; set => Set(ref _line, value); }
        /// <summary>In points.</summary>
        public float StrokeWidth { get => _strokeWidth; set => Set(ref _strokeWidth, value); }
        public EDashPattern DashPattern { get => _dash; set => Set(ref _dash, value); }

        protected override void WriteContent(XmlWriter w)
        {
            w.Write("LineType", LineType);
            w.Write("StrokeWidth", StrokeWidth);
            w.Write("DashPattern", DashPattern);
        }

        protected override void ReadContent(XElement e)
        {
            _line = e.Enum("LineType", _line);
            _strokeWidth = e.Float("StrokeWidth", 1);
            _dash = e.Enum("DashPattern", _dash);
        }
    }

    /// <summary>Base of date/time and counter: a prefix, the kind's value and a postfix in one font.</summary>
    public abstract class SimpleTextObject : LabelObject, ISimpleTextObject
    {
        private string _prefix = "", _postfix = "";
        private FontInfo _font = new FontInfo();
        private EHorizAlignment _hAlign = EHorizAlignment.Center;
        private EVertAlignment _vAlign = EVertAlignment.Middle;
        private ETextFitMode _fitMode;
        private bool _isVertical;
        protected SimpleTextObject(string name) : base(name) { _font.PropertyChanged += OnFontChanged; }
        public string Prefix { get => _prefix; set => Set(ref _prefix, value); }
        public string Postfix { get => _postfix; set => Set(ref _postfix, value); }
        public FontInfo FontInfo { get => _font; set => SetFont(ref _font, value); }
        public EHorizAlignment HorizontalAlignment { get => _hAlign; set => Set(ref _hAlign, value); }
        public EVertAlignment VerticalAlignment { get => _vAlign; set => Set(ref _vAlign, value); }
        public ETextFitMode FitMode { get => _fitMode; set => Set(ref _fitMode, value); }
        /// <summary>Characters stacked one under another.</summary>
        public bool IsVertical { get => _isVertical; set => Set(ref _isVertical, value); }
        public abstract string Text { get; }

        protected void WriteText(XmlWriter w)
        {
            w.Write("Prefix", Prefix);
            w.Write("Postfix", Postfix);
            w.Write("HorizontalAlignment", HorizontalAlignment);
            w.Write("VerticalAlignment", VerticalAlignment);
            w.Write("FitMode", FitMode);
            w.Write("IsVertical", IsVertical);
            w.WriteFont(FontInfo);
        }

        protected void ReadText(XElement e)
        {
            _prefix = e.Str("Prefix");
            _postfix = e.Str("Postfix");
            _hAlign = e.Enum("HorizontalAlignment", _hAlign);
            _vAlign = e.Enum("VerticalAlignment", _vAlign);
            _fitMode = e.Enum("FitMode", _fitMode);
            _isVertical = e.Bool("IsVertical");
            SetFont(ref _font, e.Font());
        }
    }

    public class DateTimeObject : SimpleTextObject, IDateTimeObject
    {
        private string _format = "d";
        public DateTimeObject(string name) : base(name) { }
        protected override string ElementName => "DateTimeObject";
        public string Format { get => _format; set => Set(ref _format, value); }
        public override string Text => Prefix + DateTime.Now.ToString(Format) + Postfix;

        protected override void WriteContent(XmlWriter w)
        {
            w.Write("Format", Format);
            WriteText(w);
        }

        protected override void ReadContent(XElement e)
        {
            _format = e.Str("Format", "d");
            ReadText(e);
        }
    }

    public class CounterObject : SimpleTextObject, ICounterObject
    {
        private int _startAt = 1, _increment = 1, _textWidth = 1;
        private bool _leadingZeros;
        public CounterObject(string name) : base(name) { }
        protected override string ElementName => "CounterObject";
        public int StartAt { get => _startAt; set => Set(ref _startAt, value); }
        public int Increment { get => _increment; set => Set(ref _increment, value); }
        public bool PrintLeadingZeros { get => _leadingZeros; set => Set(ref _leadingZeros, value); }
        public int TextWidth { get => _textWidth; set => Set(ref _textWidth, value); }
        public override string Text => TextAt(0);

        public string TextAt(int labelIndex)
        {
            int value = StartAt + labelIndex * Increment;
            return Prefix + (PrintLeadingZeros ? value.ToString().PadLeft(TextWidth, '0') : value.ToString()) + Postfix;
        }

        protected override void WriteContent(XmlWriter w)
        {
            w.Write("StartAt", StartAt.ToString());
            w.Write("Increment", Increment.ToString());
            w.Write("PrintLeadingZeros", PrintLeadingZeros);
            w.Write("TextWidth", TextWidth.ToString());
            WriteText(w);
        }

        protected override void ReadContent(XElement e)
        {
            _startAt = e.Int("StartAt", 1);
            _increment = e.Int("Increment", 1);
            _leadingZeros = e.Bool("PrintLeadingZeros");
            _textWidth = e.Int("TextWidth", 1);
            ReadText(e);
        }
    }
}
