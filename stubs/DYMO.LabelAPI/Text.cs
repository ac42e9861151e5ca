// Stands in for the label engine of the maker's SDK: formatted text (lines of spans with fonts) and data strings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;

namespace DYMO.LabelAPI
{
    /// <summary>A font; tells of a change of any of its properties (the objects holding it redraw).</summary>
    public class FontInfo : INotifyPropertyChanged
    {
        private string _fontName = "Arial";
        private float _fontSize = 12;
        private bool _isBold, _isItalic, _isUnderline;
        private IDYMOBrush _fontBrush = Brushes.Black;
        public FontInfo() { }
        public FontInfo(string fontName, float fontSize, IDYMOBrush fontBrush) { _fontName = fontName; _fontSize = fontSize; _fontBrush = fontBrush; }
        public string FontName { get => _fontName; set => Set(ref _fontName, value); }
        public float FontSize { get => _fontSize; set => Set(ref _fontSize, value); }
        public bool IsBold { get => _isBold; set => Set(ref _isBold, value); }
        public bool IsItalic { get => _isItalic; set => Set(ref _isItalic, value); }
        public bool IsUnderline { get => _isUnderline; set => Set(ref _isUnderline, value); }
        public IDYMOBrush FontBrush { get => _fontBrush; set => Set(ref _fontBrush, value); }
        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public object Clone() => new FontInfo(FontName, FontSize, FontBrush?.Clone()) { IsBold = IsBold, IsItalic = IsItalic, IsUnderline = IsUnderline };
    }

    public class TextSpan
    {
        public TextSpan(string text, FontInfo fontInfo, ETextFitMode fitMode) { Text = text; FontInfo = fontInfo; FitMode = fitMode; }
        public string Text { get; set; }
        public FontInfo FontInfo { get; set; }
        /// <summary>The span's font under the name the desktop reads it (the same as FontInfo).</summary>
        public FontInfo FontInformation { get => FontInfo; set => FontInfo = value; }
        public ETextFitMode FitMode { get; set; }

        /// <summary>A paint of the span's font (typeface, style and colour) at the given size in pixels.</summary>
        public SKPaint GetFontPaint(float size)
        {
            FontInfo f = FontInfo ?? new FontInfo();
            return new SKPaint { Typeface = LabelRenderer.Typeface(f), TextSize = size, IsAntialias = true, Color = LabelRenderer.ToSK((f.FontBrush as DYMOSolidColorBrush)?.Color ?? DYMOColor.Black) };
        }

        public virtual TextSpan Clone() => new TextSpan(Text, FontInfo?.Clone() as FontInfo, FitMode);
    }

    /// <summary>A span whose text comes from a column of imported data.</summary>
    public class DataMappingTextSpan : TextSpan
    {
        public DataMappingTextSpan(string columnName, FontInfo fontInfo, ETextFitMode fitMode) : base("", fontInfo, fitMode) { ColumnName = columnName; }
        public string ColumnName { get; set; }
        public override TextSpan Clone() => new DataMappingTextSpan(ColumnName, FontInfo?.Clone() as FontInfo, FitMode) { Text = Text };
    }

    /// <summary>Text of a text-like object: lines, each a list of spans.</summary>
    public class DYMOFormattedText
    {
        public DYMOFormattedText() { }

        /// <summary>One span per line of the text, all in the given font, aligned as given.</summary>
        public DYMOFormattedText(string text, FontInfo fontInfo, EHorizAlignment horizontalAlignment, EVertAlignment verticalAlignment)
        {
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
            SetString(text, fontInfo);
        }

        public ETextFitMode FitMode { get; set; } = ETextFitMode.AlwaysFit;
        public EHorizAlignment HorizontalAlignment { get; set; } = EHorizAlignment.Left;
        public EVertAlignment VerticalAlignment { get; set; } = EVertAlignment.Middle;
        public bool IsVertical { get; set; }
        public List<List<TextSpan>> Lines { get; } = new List<List<TextSpan>>();

        /// <summary>The spans of all lines, in order (a new list).</summary>
        public List<TextSpan> AllTextSpans => Lines.SelectMany(l => l).ToList();

        /// <summary>The plain text, lines joined by a line feed.</summary>
        public string Text => string.Join("\n", Lines.Select(l => string.Concat(l.Select(s => s.Text))));

        public override string ToString() => Text;

        /// <summary>Replaces the text with the given string, one line per line feed, all in the given font.</summary>
        public void SetString(string text, FontInfo fontInfo)
        {
            Lines.Clear();
            foreach (string line in (text ?? "").Replace("\r\n", "\n").Split('\n'))
                Lines.Add(new List<TextSpan> { new TextSpan(line, fontInfo?.Clone() as FontInfo, FitMode) });
        }

        public void AddTextSpanToLastLine(TextSpan span)
        {
            if (Lines.Count == 0) Lines.Add(new List<TextSpan>());
            Lines[Lines.Count - 1].Add(span);
        }

        public DYMOFormattedText Clone()
        {
            var ft = new DYMOFormattedText { FitMode = FitMode, HorizontalAlignment = HorizontalAlignment, VerticalAlignment = VerticalAlignment, IsVertical = IsVertical };
            foreach (var line in Lines) ft.Lines.Add(line.Select(s => s.Clone()).ToList());
            return ft;
        }
    }

    public class DataString
    {
        public DataString() { }
        public DataString(string text) { _text = text; }
        private string _text = "";
        public virtual string Text { get => _text; set => _text = value; }
        public virtual object Clone() => new DataString(_text);
        public override string ToString() => Text;
    }

    /// <summary>A data string of parts: literal strings and column mappings.</summary>
    public class MultiDataString : DataString
    {
        public List<DataString> Items { get; } = new List<DataString>();
        public override string Text { get => string.Concat(Items.Select(i => i.Text)); set { Items.Clear(); Items.Add(new DataString(value)); } }
        public void AddMapping(string columnName) => Items.Add(new MappableDataString(columnName));
        public override object Clone()
        {
            var c = new MultiDataString();
            c.Items.AddRange(Items.Select(i => (DataString)i.Clone()));
            return c;
        }
    }

    public class MappableDataString : DataString
    {
        public MappableDataString(string columnName) { ColumnName = columnName; }
        public string ColumnName { get; set; }
        public override object Clone() => new MappableDataString(ColumnName) { Text = Text };
    }
}
