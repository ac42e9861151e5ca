/*
 * Reports whether a printer is connected: true only when its PrinterCommunication exists,
 * implements IPrinterConnected and reports Connected; a communication object without that
 * interface counts as not connected.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.DCDesktop.Mac.Services
{
    [DYMOExport(typeof(IPrinterConnectedHelper), true)]
    public class PrinterConnectedHelper : IPrinterConnectedHelper
    {
        public bool IsPrinterConnected(IPrinter target)
        {
            return target.PrinterCommunication != null &&
                    target.PrinterCommunication is IPrinterConnected &&
                    (target.PrinterCommunication as IPrinterConnected).Connected;
        }
    }
}
