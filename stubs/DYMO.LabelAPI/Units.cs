// Stands in for the label engine of the maker's SDK: screen resolution and the region the machine is in.
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>A resolution: dots per inch and a scale (the screen's backing scale, or a view's zoom).</summary>
    public class Resolution : IResolution
    {
        public Resolution() : this(96, 1) { }
        public Resolution(uint dpi, float scale) { DPI = dpi; Scale = scale; }
        public uint DPI { get; }
        public float Scale { get; set; }
    }

    public enum EDYMO_Region { DYMO_Region_North_America, DYMO_Region_Rest_Of_The_World }

    /// <summary>Base of the platform's region helper: the region and country come from the platform's overrides.</summary>
    public abstract class BaseRegioneHelper : IRegionHelper
    {
        public EDYMO_Region Region => GetData();
        public string GeoName => GetGeoName();
        protected abstract EDYMO_Region GetData();
        protected abstract string GetGeoName();
    }
}

namespace DYMO.LabelAPI.Interfaces
{
    public interface IResolution
    {
        uint DPI { get; }
        float Scale { get; }
    }

    public interface IScreenResolutionFactory
    {
        IResolution ScreenResolution { get; }
    }

    public interface IRegionHelper
    {
        EDYMO_Region Region { get; }
        /// <summary>The country code, or null.</summary>
        string GeoName { get; }
    }
}
