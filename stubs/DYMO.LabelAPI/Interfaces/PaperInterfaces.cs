// Stands in for the label engine of the maker's SDK: what a label paper is (the paper catalog's entries).
namespace DYMO.LabelAPI.Public.Interfaces
{
    /// <summary>The paper's geometry in inches, as it is fed: Width across the print head, Height along the feed (0 for continuous paper).</summary>
    public interface IPaperInfo
    {
        string Name { get; }
        float Width { get; }
        float Height { get; }
        /// <summary>Unprintable margins of a landscape label; for continuous paper Left and Right are the leading and trailing margins.</summary>
        DYMOThickness Margins { get; }
        bool IsContinuous { get; }
    }

    public interface ILabelInfo<out T> where T : IPaperInfo
    {
        /// <summary>The name that label XML gives in LabelName.</summary>
        string Name { get; }
        string LongName { get; }
        string SKU { get; }
        string DisplayName { get; }
        /// <summary>LabelWriter or Tape.</summary>
        string PrinterType { get; }
        T PaperInfo { get; }
        DYMOColor BackgroundColor { get; }
        DYMOColor ForegroundColor { get; }
    }

    public interface IDieCutLabelInfo : ILabelInfo<IPaperInfo> { }

    public interface IContinuousLabelInfo : ILabelInfo<IPaperInfo> { }
}
