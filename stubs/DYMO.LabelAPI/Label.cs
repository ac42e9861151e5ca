// Stands in for the label engine of the maker's SDK: a label of a given paper, its layout managers, and its label XML file.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI
{
    public abstract class LayoutManager : ILayoutManager
    {
        public IList<ILabelObject> LabelObjects { get; } = new ObservableCollection<ILabelObject>();
        /// <summary>Kept as read from the file (e.g. ClearObjects).</summary>
        public string RotationBehavior { get; set; } = "ClearObjects";
        internal abstract string ElementName { get; }
        internal DYMOLabel Label { get; set; }
    }

    /// <summary>Objects sit where they are put, inside the label's printable area.</summary>
    public class DynamicLayoutManager : LayoutManager, IDynamicLayoutManager
    {
        internal override string ElementName => "DynamicLayoutManager";
        public void Move(ILabelObject labelObject, DYMOPoint location) => labelObject.Layout.Location = location;
        public void ReSize(ILabelObject labelObject, DYMOSize size) => labelObject.Layout.Size = size;
    }

    /// <summary>A dynamic layout whose printable area grows to the right (landscape) or down (portrait) to hold its objects.</summary>
    public class GrowingDynamicLayoutManager : DynamicLayoutManager, IGrowingDynamicLayoutManager
    {
        internal override string ElementName => "GrowingDynamicLayoutManager";

        public void GrowLayoutToContain(DYMORect rect)
        {
            DYMORect b = Label.LayoutBounds;
            float far = LabelObjects.Select(o => Label.Orientation == ELabelOrientation.Landscape ? o.Layout.Rect.Right : o.Layout.Rect.Bottom)
                .Concat(rect == null ? Array.Empty<float>() : new[] { Label.Orientation == ELabelOrientation.Landscape ? rect.Right : rect.Bottom })
                .DefaultIfEmpty(0).Max();
            Label.LayoutBounds = Label.Orientation == ELabelOrientation.Landscape
                ? new DYMORect(b.Left, b.Top, Math.Max(far - b.Left, 0), b.Size.Height)
                : new DYMORect(b.Left, b.Top, b.Size.Width, Math.Max(far - b.Top, 0));
        }
    }

    /// <summary>The layout of continuous paper (tape).</summary>
    public class ContinuousLayoutManager : LayoutManager, IContinuousLayoutManager
    {
        internal override string ElementName => "ContinuousLayoutManager";
    }

    /// <summary>
    /// A label: its paper (by LabelName), orientation, printable area (DYMORect), border and objects.
    /// Loads from and saves to label XML (DesktopLabel / DYMOLabel / a layout manager / LabelObjects); the
    /// parts it does not use (LabelApplication, DataTable) are kept as read.
    /// </summary>
    public class DYMOLabel : ILabel<ILayoutManager>, INotifyPropertyChanged
    {
        private ELabelOrientation _orientation;
        private ILabelInfo<IPaperInfo> _labelInfo;

        public DYMOLabel(LayoutManager layoutManager, ILabelInfo<IPaperInfo> labelInfo)
        {
            _layoutManager = layoutManager;
            layoutManager.Label = this;
            ((ObservableCollection<ILabelObject>)layoutManager.LabelObjects).CollectionChanged += (o, e) =>
            {
                foreach (ILabelObject obj in e.OldItems ?? Array.Empty<ILabelObject>())
                {
                    obj.ContentChanged -= OnObjectChanged;
                    obj.Layout.OnLocationChanged -= OnObjectChanged;
                    obj.Layout.OnSizeChanged -= OnObjectChanged;
                }
                foreach (ILabelObject obj in e.NewItems ?? Array.Empty<ILabelObject>())
                {
                    obj.ContentChanged += OnObjectChanged;
                    obj.Layout.OnLocationChanged += OnObjectChanged;
                    obj.Layout.OnSizeChanged += OnObjectChanged;
                }
                OnLabelChanged();
            };
            _labelInfo = labelInfo;
            LabelName = labelInfo?.Name;
            if (labelInfo != null) LayoutBounds = DefaultBounds(labelInfo.PaperInfo, _orientation);
        }

        private readonly LayoutManager _layoutManager;
        public ILayoutManager LayoutManager => _layoutManager;
        public string Description { get; set; } = "DYMO Label";
        /// <summary>The paper's name as label XML gives it.</summary>
        public string LabelName { get; private set; }
        public float InitialLength { get; set; }
        private IDYMOBrush _borderColor = Brushes.Black;
        private float _borderThickness = 1;
        private bool _showBorder;
        private EDashPattern _borderStyle;
        public IDYMOBrush BorderColor { get => _borderColor; set { _borderColor = value; Changed(); } }
        public float BorderThickness { get => _borderThickness; set { _borderThickness = value; Changed(); } }
        public bool ShowBorder { get => _showBorder; set { _showBorder = value; Changed(); } }
        public EDashPattern BorderStyle { get => _borderStyle; set { _borderStyle = value; Changed(); } }
        public string LabelApplication { get; set; } = "Blank";
        /// <summary>The DataTable element of the file, as read.</summary>
        public string DataTableXml { get; set; } = "<DataTable><Columns></Columns><Rows></Rows></DataTable>";
        public DYMORect LayoutBounds { get; set; } = new DYMORect();

        public event EventHandler LabelChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The paper; setting another paper keeps the objects and takes the new paper's printable area.</summary>
        public ILabelInfo<IPaperInfo> LabelInfo
        {
            get => _labelInfo;
            set
            {
                _labelInfo = value;
                LabelName = value?.Name;
                if (value != null) LayoutBounds = DefaultBounds(value.PaperInfo, _orientation);
                Changed();
            }
        }

        /// <summary>Setting another orientation takes the paper's printable area in that orientation.</summary>
        public ELabelOrientation Orientation
        {
            get => _orientation;
            set
            {
                if (_orientation == value) return;
                _orientation = value;
                if (_labelInfo != null) LayoutBounds = DefaultBounds(_labelInfo.PaperInfo, value);
                Changed();
            }
        }

        public DYMOSize LabelSize
        {
            get
            {
                IPaperInfo p = _labelInfo?.PaperInfo;
                DYMORect b = LayoutBounds;
                bool landscape = _orientation == ELabelOrientation.Landscape;
                if (p == null) return new DYMOSize(b.Right + b.Left, b.Bottom + b.Top);
                if (!p.IsContinuous) return landscape ? new DYMOSize(p.Height, p.Width) : new DYMOSize(p.Width, p.Height);
                return landscape ? new DYMOSize(b.Right + p.Margins.Right, p.Width) : new DYMOSize(p.Width, b.Bottom + p.Margins.Right);
            }
        }

        /// <summary>Raised by the setters above, by adding or removing objects and by a change of an object's content or layout.</summary>
        public void OnLabelChanged() => LabelChanged?.Invoke(this, EventArgs.Empty);

        private void OnObjectChanged(object sender, EventArgs e) => OnLabelChanged();

        private void Changed([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            OnLabelChanged();
        }

        /// <summary>The printable area of a paper in an orientation; continuous paper starts 0.5 inch long.</summary>
        private static DYMORect DefaultBounds(IPaperInfo p, ELabelOrientation orientation)
        {
            DYMOThickness m = p.Margins;
            float length = p.IsContinuous ? 0.5f : p.Height - m.Left - m.Right;
            float across = p.Width - m.Top - m.Bottom;
            return orientation == ELabelOrientation.Landscape ? new DYMORect(m.Left, m.Top, length, across) : new DYMORect(m.Bottom, m.Left, across, length);
        }

        #region label XML
        public static DYMOLabel Load(string path) => FromXml(File.ReadAllText(path));

        public static DYMOLabel FromXml(string xml)
        {
            XElement root = XElement.Parse(xml);
            XElement l = root.Name.LocalName == "DYMOLabel" ? root : root.Element("DYMOLabel") ?? throw new FormatException("No DYMOLabel element in the label XML.");
            XElement lm = l.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith("LayoutManager"));
            LayoutManager manager = lm?.Name.LocalName switch
            {
                "ContinuousLayoutManager" => new ContinuousLayoutManager(),
                "GrowingDynamicLayoutManager" => new GrowingDynamicLayoutManager(),
                _ => new DynamicLayoutManager()
            };
            manager.RotationBehavior = lm.Str("RotationBehavior", "ClearObjects");
            var label = new DYMOLabel(manager, null)
            {
                Description = l.Str("Description", "DYMO Label"),
                LabelName = l.Str("LabelName"),
                InitialLength = l.Float("InitialLength"),
                BorderStyle = LabelXml.LineStyle(l.Str("BorderStyle", "SolidLine")),
                LayoutBounds = l.Element("DYMORect") != null ? l.Rect("DYMORect") : new DYMORect(),
                BorderColor = l.Brush("BorderColor", Brushes.Black),
                BorderThickness = l.Float("BorderThickness", 1),
                ShowBorder = l.Bool("Show_Border"),
                LabelApplication = root.Str("LabelApplication", "Blank"),
            };
            label._orientation = l.Enum("Orientation", ELabelOrientation.Landscape);
            label._labelInfo = PaperCatalog.Find(label.LabelName);
            if (root.Element("DataTable") is XElement dt) label.DataTableXml = dt.ToString(SaveOptions.DisableFormatting);
            foreach (XElement o in lm?.Element("LabelObjects")?.Elements() ?? Enumerable.Empty<XElement>())
                if (LabelObject.Read(o) is ILabelObject obj) manager.LabelObjects.Add(obj);
            return label;
        }

        public void Save(string path) => File.WriteAllText(path, ToXml());

        /// <summary>The label as label XML, with its declaration (utf-8).</summary>
        public string ToXml()
        {
            using var ms = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartDocument();
                w.WriteStartElement("DesktopLabel");
                w.WriteAttributeString("Version", "1");
                w.WriteStartElement("DYMOLabel");
                w.WriteAttributeString("Version", "3");
                w.Write("Description", Description);
                w.Write("Orientation", Orientation);
                w.Write("LabelName", LabelName);
                w.Write("InitialLength", InitialLength);
                w.Write("BorderStyle", LabelXml.LineStyle(BorderStyle));
                w.WriteRect("DYMORect", LayoutBounds.Location, LayoutBounds.Size);
                w.WriteBrush("BorderColor", BorderColor);
                w.Write("BorderThickness", BorderThickness);
                w.Write("Show_Border", ShowBorder);
                w.WriteStartElement(_layoutManager.ElementName);
                w.Write("RotationBehavior", _layoutManager.RotationBehavior);
                w.WriteStartElement("LabelObjects");
                foreach (ILabelObject o in _layoutManager.LabelObjects) o.Serialize(w);
                w.WriteFullEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
                w.Write("LabelApplication", LabelApplication);
                using (XmlReader r = XmlReader.Create(new StringReader(DataTableXml))) w.WriteNode(r, true);
                w.WriteEndElement();
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        #endregion
    }

    public static class LabelFactory
    {
        public static ILabel<ILayoutManager> CreateDynamicLabel(IDieCutLabelInfo labelInfo) => new DYMOLabel(new DynamicLayoutManager(), labelInfo);

        public static ILabel<ILayoutManager> CreateContinuousLabel(IContinuousLabelInfo labelInfo) => new DYMOLabel(new ContinuousLayoutManager(), labelInfo) { InitialLength = labelInfo.PaperInfo.Width };

        /// <summary>A renderer drawing at the resolution's DPI × Scale pixels per inch.</summary>
        public static ILabelRenderer CreateRenderer(IResolution resolution) => new SkiaLabelRenderer(resolution);
    }
}
