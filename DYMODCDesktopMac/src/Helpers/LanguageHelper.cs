/*
 * Supplies the app's fixed list of UI languages as CultureInfo objects, in the order of
 * _supportedCultures. It is registered for ILanguageHelper through DYMOExport.
 */
using System.Collections.Generic;
using System.Globalization;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.DCDesktop.Mac.Helpers
{
	[DYMOExport(typeof(ILanguageHelper))]
    public class LanguageHelper : ILanguageHelper
    {
        public List<CultureInfo> GetLanguages()
        {
            var cults = new List<CultureInfo>();
            foreach(var lang in _supportedCultures)
            {
                CultureInfo cult = null;
                // GetCultureInfo throws CultureNotFoundException for a name the runtime lacks, and
                // that exception ends the whole call.
                cult = CultureInfo.GetCultureInfo(lang);
                if(cult != null) cults.Add(cult);
            }
            return cults;
        }

        static readonly string[] _supportedCultures = { "cs", "da", "de", "en", "es", "es-CO", "fi", "fr", "fr-CA", "hu", "it", "nl", "no", "pl", "pt", "pt-BR", "sv", "tr", "zh-Hans", "hi", "ru", "ja", "th", "vi", "ko" };
	}
}
