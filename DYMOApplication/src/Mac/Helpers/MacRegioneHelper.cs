/*
 * Supplies the Mac region and geographic name to the service locator from the current locale's
 * country code.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.Application.Mac.Helpers
{
    [DYMOExport(typeof(IRegionHelper), false, Override = true)]
    public class MacRegioneHelper : BaseRegioneHelper
    {
        #region implemented abstract members of BaseRegioneHelper

        protected override EDYMO_Region GetData()
        {
            EDYMO_Region retVal = EDYMO_Region.DYMO_Region_Rest_Of_The_World;
            
            var ci = Foundation.NSLocale.CurrentLocale.CountryCode;
            // Only US and CA map to North America; every other code, including a missing one,
            // falls through to rest of the world.
            if (ci == "US" || ci == "CA")
				retVal = EDYMO_Region.DYMO_Region_North_America;
			return retVal;
        }

        protected override string GetGeoName()
        {
            return Foundation.NSLocale.CurrentLocale.CountryCode;
        }
        #endregion
    }
}
