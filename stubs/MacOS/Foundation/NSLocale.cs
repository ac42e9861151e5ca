// Stand-in for Foundation.NSLocale of the macOS SDK: the current locale is the process's culture.
using System.Globalization;

namespace Foundation
{
	public partial class NSLocale : NSObject
	{
		public static NSLocale CurrentLocale => new NSLocale ();

		/// <summary>The two-letter country of the current culture, or null where it names none.</summary>
		public virtual string CountryCode {
			get {
				var culture = CultureInfo.CurrentCulture;
				return culture.IsNeutralCulture || culture.Name.Length == 0 ? null : new RegionInfo (culture.Name).TwoLetterISORegionName;
			}
		}
	}
}
