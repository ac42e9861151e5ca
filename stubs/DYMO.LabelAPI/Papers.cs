// Stands in for the label engine of the maker's SDK: the paper catalog, read from Data/papers.json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI
{
    public class PaperInfo : IPaperInfo
    {
        public string Name { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public DYMOThickness Margins { get; set; } = new DYMOThickness();
        public bool IsContinuous { get; set; }
    }

    /// <summary>A paper of the catalog: a DieCutLabelInfo or a ContinuousLabelInfo.</summary>
    public abstract class LabelInfo : ILabelInfo<IPaperInfo>
    {
        public string Name { get; set; }
        public string LongName { get; set; }
        public string SKU { get; set; }
        public string DisplayName { get; set; }
        public string PrinterType { get; set; }
        public PaperInfo Paper { get; set; }
        public IPaperInfo PaperInfo => Paper;
        public DYMOColor BackgroundColor { get; set; } = DYMOColor.White;
        public DYMOColor ForegroundColor { get; set; } = DYMOColor.Black;
    }

    public class DieCutLabelInfo : LabelInfo, IDieCutLabelInfo { }

    public class ContinuousLabelInfo : LabelInfo, IContinuousLabelInfo { }

    /// <summary>A catalog entry as Data/papers.json holds it.</summary>
    internal class PaperEntry
    {
        public string Name { get; set; }
        public string LongName { get; set; }
        public string SKU { get; set; }
        public string DisplayName { get; set; }
        public string PrinterType { get; set; }
        public PaperInfo Paper { get; set; }
    }

    /// <summary>The papers known to the engine, keyed by the name label XML gives in LabelName.</summary>
    public static class PaperCatalog
    {
        private static List<LabelInfo> _all;

        public static IReadOnlyList<ILabelInfo<IPaperInfo>> All => Load();

        /// <summary>The paper a new label takes when none is chosen: the catalog's first, Address30251.</summary>
        public static ILabelInfo<IPaperInfo> Default => Load()[0];

        /// <summary>The paper of that name or SKU, or null.</summary>
        public static ILabelInfo<IPaperInfo> Find(string nameOrSku) => Load().FirstOrDefault(l => l.Name == nameOrSku) ?? Load().FirstOrDefault(l => l.SKU == nameOrSku);

        private static List<LabelInfo> Load()
        {
            if (_all == null)
            {
                using var s = typeof(PaperCatalog).Assembly.GetManifestResourceStream("DYMO.LabelAPI.Data.papers.json");
                _all = JsonSerializer.Deserialize<List<PaperEntry>>(s).Select(e =>
                {
                    LabelInfo l = e.Paper.IsContinuous ? new ContinuousLabelInfo() : new DieCutLabelInfo();
                    l.Name = e.Name; l.LongName = e.LongName; l.SKU = e.SKU; l.DisplayName = e.DisplayName; l.PrinterType = e.PrinterType; l.Paper = e.Paper;
                    return l;
                }).ToList();
            }
            return _all;
        }
    }
}
