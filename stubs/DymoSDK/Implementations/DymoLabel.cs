// Stands in for the maker's SDK over the label engine replacement: a label that loads from label XML or a file, whose
// objects are read and updated, that renders a preview PNG, changes its label type and saves.
using System;
using System.Collections.Generic;
using System.Linq;
using DymoSDK.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Printers;
using Engine = DYMO.LabelAPI.Interfaces;

namespace DymoSDK.Implementations
{
    public class DymoLabel
    {
        private DYMOLabel _label;

        /// <summary>A new label at each call: a label set takes one label per record and prints them all.</summary>
        public static DymoLabel Instance => new DymoLabel();

        internal DYMOLabel Label => _label;

        /// <summary>The loaded label as label XML.</summary>
        public string XMLContent => _label?.ToXml();

        /// <summary>Throws with the parser's message when the XML is malformed or holds no label.</summary>
        public void LoadLabelFromXML(string xml) => _label = DYMOLabel.FromXml(xml);

        public void LoadLabelFromFilePath(string path) => _label = DYMOLabel.Load(path);

        public IEnumerable<ILabelObject> GetLabelObjects() => _label.LayoutManager.LabelObjects.Select(o => new LabelObject(o)).ToList();

        /// <summary>The object of that name, or null.</summary>
        public ILabelObject GetLabelObject(string name) => GetLabelObjects().FirstOrDefault(o => o.Name == name);

        /// <summary>
        /// Sets an object's data from a text: the text of a text or address object (in its first font), the data of a
        /// barcode or QR code, the base64 PNG/JPEG of an image, the number a counter starts at.
        /// </summary>
        public void UpdateLabelObject(ILabelObject labelObject, string text)
        {
            switch (((LabelObject)labelObject).Object)
            {
                case Engine.ITextObject t:
                    SetText(t, text);
                    break;
                case Engine.IBarcodeObject b:
                    b.Data = new DataString(text);
                    break;
                case Engine.IQRCodeObject q:
                    q.Data = new DataString(text);
                    break;
                case Engine.IImageObject i:
                    i.ImageData = Convert.FromBase64String(text);
                    break;
                case Engine.ICounterObject c:
                    c.StartAt = int.Parse(text);
                    break;
            }
        }

        /// <summary>The label as PNG at screen resolution, or null when no label has loaded.</summary>
        public byte[] GetPreviewLabel() => _label == null ? null : LabelRenderer.RenderToPng(_label);

        /// <summary>A vertical layout is the portrait orientation.</summary>
        public void SetLayout(bool isVertical) => _label.Orientation = isVertical ? ELabelOrientation.Portrait : ELabelOrientation.Landscape;

        /// <summary>
        /// Gives the first text or address object the text of the new spans (when there are any), in its first font;
        /// tells the printer type of the label's paper and whether the layout is vertical. The culture changes nothing
        /// here.
        /// </summary>
        public void UpdateFirstTextObject(TextObjectData newData, out string printerType, out bool isVertical, string culture)
        {
            if (newData?.TextSpans != null && newData.TextSpans.Count > 0)
            {
                Engine.ITextObject first = _label.LayoutManager.LabelObjects.OfType<Engine.ITextObject>().FirstOrDefault();
                if (first != null)
                {
                    SetText(first, string.Concat(newData.TextSpans.Select(s => s.Text)));
                }
            }
            printerType = PrinterType(_label.LabelInfo);
            isVertical = _label.Orientation == ELabelOrientation.Portrait;
        }

        /// <summary>The label types the printer of that name takes, or null for an unknown printer.</summary>
        public IEnumerable<IConsumable> GetConsumablesByPrintName(string printerName)
        {
            if (!(PrinterList.Find(printerName) is StandInPrinter printer))
            {
                return null;
            }
            return PaperCatalog.All.Where(p => p.PrinterType == printer.Kind).Select(p => new Consumable(p.Name, PrinterType(p), null, null)).ToList();
        }

        /// <summary>The label of that XML on the named label type, with its XML and preview; null for an unknown type.</summary>
        public IConsumable UpdateLabelWithLabelType(string labelXml, string labelName)
        {
            LoadLabelFromXML(labelXml);
            var paper = PaperCatalog.Find(labelName);
            if (paper == null)
            {
                return null;
            }
            _label.LabelInfo = paper;
            return new Consumable(paper.Name, PrinterType(paper), _label.ToXml(), GetPreviewLabel());
        }

        public bool Save(string path)
        {
            _label.Save(path);
            return true;
        }

        private static void SetText(Engine.ITextObject textObject, string text)
        {
            textObject.FormattedText.SetString(text, textObject.FormattedText.AllTextSpans.FirstOrDefault()?.FontInfo ?? new FontInfo());
        }

        internal static string PrinterType(DYMO.LabelAPI.Public.Interfaces.ILabelInfo<DYMO.LabelAPI.Public.Interfaces.IPaperInfo> paper) => paper == null ? null : paper.PrinterType + "Printer";
    }

    internal class LabelObject : ILabelObject
    {
        public LabelObject(Engine.ILabelObject labelObject)
        {
            Object = labelObject;
        }

        internal Engine.ILabelObject Object { get; }

        public string Name => Object.Name;

        public TypeObject Type => Object switch
        {
            Engine.IAddressObject => TypeObject.ADDRESS,
            Engine.ITextObject => TypeObject.TEXT,
            Engine.IBarcodeObject => TypeObject.BARCODE,
            Engine.IQRCodeObject => TypeObject.QRCODE,
            Engine.IImageObject => TypeObject.IMAGE,
            Engine.IShapeObject => TypeObject.SHAPE,
            Engine.ILineObject => TypeObject.LINE,
            Engine.IDateTimeObject => TypeObject.DATETIME,
            _ => TypeObject.COUNTER
        };
    }

    internal class Consumable : IConsumable
    {
        public Consumable(string name, string compatiblePrinterType, string xml, byte[] preview)
        {
            Name = name;
            CompatiblePrinterType = compatiblePrinterType;
            XML = xml;
            Preview = preview;
        }

        public string Name { get; }

        public string CompatiblePrinterType { get; }

        public string XML { get; }

        public byte[] Preview { get; }
    }
}
