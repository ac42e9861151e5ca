// Stands in for the label engine of the maker's SDK: reading and writing the parts of label XML.
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    internal static class LabelXml
    {
        public static string F(float v) => v.ToString(CultureInfo.InvariantCulture);
        public static string B(bool v) => v ? "True" : "False";
        public static float ParseF(string s) => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);

        /// <summary>A border's line style as label XML names it (SolidLine, DashLine, DotLine, DashDotLine).</summary>
        public static string LineStyle(EDashPattern p) => p + "Line";
        public static EDashPattern LineStyle(string s) => System.Enum.TryParse(s.Replace("Line", ""), out EDashPattern p) ? p : EDashPattern.Solid;

        public static string Str(this XElement e, string name, string fallback = "") => e?.Element(name)?.Value ?? fallback;
        public static float Float(this XElement e, string name, float fallback = 0) => e?.Element(name) is XElement c ? ParseF(c.Value) : fallback;
        public static int Int(this XElement e, string name, int fallback = 0) => e?.Element(name) is XElement c ? int.Parse(c.Value, CultureInfo.InvariantCulture) : fallback;
        public static bool Bool(this XElement e, string name, bool fallback = false) => e?.Element(name) is XElement c ? string.Equals(c.Value.Trim(), "true", StringComparison.OrdinalIgnoreCase) : fallback;
        public static T Enum<T>(this XElement e, string name, T fallback) where T : struct => System.Enum.TryParse(e.Str(name), true, out T v) ? v : fallback;

        public static void Write(this XmlWriter w, string name, string value) => w.WriteElementString(name, value ?? "");
        public static void Write(this XmlWriter w, string name, float value) => w.WriteElementString(name, F(value));
        public static void Write(this XmlWriter w, string name, bool value) => w.WriteElementString(name, B(value));
        public static void Write(this XmlWriter w, string name, Enum value) => w.WriteElementString(name, value.ToString());

        public static void WriteBrush(this XmlWriter w, string name, IDYMOBrush brush)
        {
            DYMOColor c = (brush as DYMOSolidColorBrush)?.Color ?? DYMOColor.Transparent;
            w.WriteStartElement(name);
            w.WriteStartElement("SolidColorBrush");
            w.WriteStartElement("Color");
            w.WriteAttributeString("A", F(c.A));
            w.WriteAttributeString("R", F(c.R));
            w.WriteAttributeString("G", F(c.G));
            w.WriteAttributeString("B", F(c.B));
            w.WriteFullEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
        }

        public static IDYMOBrush Brush(this XElement e, string name, IDYMOBrush fallback)
        {
            XElement c = e?.Element(name)?.Element("SolidColorBrush")?.Element("Color");
            if (c == null) return fallback;
            float A(string n) => c.Attribute(n) is XAttribute a ? ParseF(a.Value) : 0;
            return new DYMOSolidColorBrush(new DYMOColor(A("R"), A("G"), A("B"), A("A")));
        }

        /// <summary>Writes a rectangle as DYMOPoint (X, Y) and Size (Width, Height) inside the named element.</summary>
        public static void WriteRect(this XmlWriter w, string name, DYMOPoint p, DYMOSize s)
        {
            w.WriteStartElement(name);
            w.WriteStartElement("DYMOPoint"); w.Write("X", p.X); w.Write("Y", p.Y); w.WriteEndElement();
            w.WriteStartElement("Size"); w.Write("Width", s.Width); w.Write("Height", s.Height); w.WriteEndElement();
            w.WriteEndElement();
        }

        public static DYMORect Rect(this XElement e, string name)
        {
            XElement r = e.Element(name);
            XElement p = r?.Element("DYMOPoint"), s = r?.Element("Size");
            return new DYMORect(p.Float("X"), p.Float("Y"), s.Float("Width"), s.Float("Height"));
        }

        public static void WriteFont(this XmlWriter w, FontInfo f)
        {
            w.WriteStartElement("FontInfo");
            w.Write("FontName", f.FontName);
            w.Write("FontSize", f.FontSize);
            w.Write("IsBold", f.IsBold);
            w.Write("IsItalic", f.IsItalic);
            w.Write("IsUnderline", f.IsUnderline);
            w.WriteBrush("FontBrush", f.FontBrush);
            w.WriteEndElement();
        }

        public static FontInfo Font(this XElement e)
        {
            XElement f = e?.Element("FontInfo");
            if (f == null) return new FontInfo();
            return new FontInfo(f.Str("FontName", "Arial"), f.Float("FontSize", 12), f.Brush("FontBrush", Brushes.Black))
            { IsBold = f.Bool("IsBold"), IsItalic = f.Bool("IsItalic"), IsUnderline = f.Bool("IsUnderline") };
        }

        public static void WriteFormattedText(this XmlWriter w, DYMOFormattedText ft)
        {
            w.WriteStartElement("FormattedText");
            w.Write("FitMode", ft.FitMode);
            w.Write("HorizontalAlignment", ft.HorizontalAlignment);
            w.Write("VerticalAlignment", ft.VerticalAlignment);
            w.Write("IsVertical", ft.IsVertical);
            foreach (var line in ft.Lines)
            {
                w.WriteStartElement("LineTextSpan");
                foreach (TextSpan span in line)
                {
                    bool mapped = span is DataMappingTextSpan;
                    w.WriteStartElement(mapped ? "DataMappingTextSpan" : "TextSpan");
                    if (mapped) w.Write("ColumnName", ((DataMappingTextSpan)span).ColumnName);
                    w.Write("Text", span.Text);
                    w.WriteFont(span.FontInfo ?? new FontInfo());
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        public static DYMOFormattedText FormattedText(this XElement e)
        {
            XElement f = e.Element("FormattedText");
            var ft = new DYMOFormattedText();
            if (f == null) return ft;
            ft.FitMode = f.Enum("FitMode", ETextFitMode.AlwaysFit);
            ft.HorizontalAlignment = f.Enum("HorizontalAlignment", EHorizAlignment.Left);
            ft.VerticalAlignment = f.Enum("VerticalAlignment", EVertAlignment.Middle);
            ft.IsVertical = f.Bool("IsVertical");
            foreach (XElement line in f.Elements("LineTextSpan"))
                ft.Lines.Add(line.Elements().Select(s => s.Name.LocalName == "DataMappingTextSpan"
                    ? new DataMappingTextSpan(s.Str("ColumnName"), s.Font(), ft.FitMode) { Text = s.Str("Text") }
                    : new TextSpan(s.Str("Text"), s.Font(), ft.FitMode)).ToList());
            return ft;
        }

        public static void WriteData(this XmlWriter w, DataString data)
        {
            w.WriteStartElement("Data");
            if (data is MultiDataString m)
            {
                w.WriteStartElement("MultiDataString");
                foreach (DataString d in m.Items) WriteDataPart(w, d);
                w.WriteEndElement();
            }
            else WriteDataPart(w, data ?? new DataString());
            w.WriteEndElement();
        }

        static void WriteDataPart(XmlWriter w, DataString d)
        {
            if (d is MappableDataString md) w.Write("MappableDataString", md.ColumnName);
            else w.Write("DataString", d.Text);
        }

        public static DataString Data(this XElement e)
        {
            XElement d = e.Element("Data")?.Elements().FirstOrDefault();
            if (d == null) return new DataString();
            if (d.Name.LocalName != "MultiDataString") return DataPart(d);
            var m = new MultiDataString();
            m.Items.AddRange(d.Elements().Select(DataPart));
            return m;
        }

        static DataString DataPart(XElement d) => d.Name.LocalName == "MappableDataString" ? new MappableDataString(d.Value) : new DataString(d.Value);
    }
}
