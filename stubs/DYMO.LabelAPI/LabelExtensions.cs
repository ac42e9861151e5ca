// Stands in for the label engine of the maker's SDK: helpers over labels and the invariant locale of label XML.
using System;
using System.Globalization;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public static class LabelExtensions
    {
        /// <summary>How the label lies on its roll: its orientation.</summary>
        public static ELabelOrientation RollOrientation(this ILabel<ILayoutManager> label) => label.Orientation;
    }

    /// <summary>Sets the thread's culture to the invariant one until disposed, so numbers are written as label XML wants them.</summary>
    public sealed class ScopeInvariantLocale : IDisposable
    {
        private readonly CultureInfo _culture = CultureInfo.CurrentCulture, _uiCulture = CultureInfo.CurrentUICulture;

        public ScopeInvariantLocale()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            CultureInfo.CurrentCulture = _culture;
            CultureInfo.CurrentUICulture = _uiCulture;
        }
    }
}
