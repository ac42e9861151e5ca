/*
 * Registers an IWaitCursor for Mac whose show and hide members have empty bodies and change
 * nothing.
 */
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.Application.Mac.Helpers
{
    [DYMOExport(typeof(IWaitCursor), false)]
    public class WaitCursor : IWaitCursor
    {
        public void ShowWaitCursor()
        {
        }

        public void HiedeWaitCursor()
        {
        }
    }
}
