/*
 * Maps a printer's state to image resource names and a status text for showing printers.
 * ConnectionImageName picks an icon from the interfaces of the printer's communication object and,
 * for Mac printers, from the connection type. ConnectionStatusString picks a localized virtual,
 * connected or disconnected text. ImageName turns the driver name into a model image name, with an
 * optional "-large" suffix, and BatteryImageName chooses a charge icon. All methods are static and
 * keep no state.
 */
using DYMO.DCDesktop.Mac.Localization;
using DYMO.LabelAPI.Enums;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Mac.Printers;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Public.Interfaces;
using System;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DCDesktop.Interfaces;

namespace DYMO.DCDesktop.Mac.Helpers
{
    public static class PrinterImageHelper
    {
        public static string ConnectionImageName(IPrinter printer)
        {
            string imageName = "";

            // Communication that cannot print gets the generic printer icon, whether it is
            // connected or not.
            if (!(printer.PrinterCommunication is IPrint))
            {
                imageName = "printer-14";
            }
            else if (printer.PrinterCommunication is IPrinterConnected connectedPrinter && connectedPrinter.Connected)
            {
                // Reached only for a connected printer. The generic icon stays unless the
                // communication is an IMacPrinter with a known connection type.
                imageName = "printer-14";
                if(printer.PrinterCommunication is IMacPrinter macPrinter)
                {
                    switch (macPrinter.Printer.connectionType)
                    {
                        case MacConnectionType.Bluetooth:
                            imageName = "bluetooth-14";
                            break;
                        case MacConnectionType.Usb:
                            imageName = "usb-14";
                            break;
                        case MacConnectionType.Lan:
                        case MacConnectionType.Wifi:
                            // Lan and Wifi are told apart by the printer name: a name ending in
                            // "E" gets the LAN icon, and any other name gets the Wi-Fi icon.
                            imageName = printer.Name.EndsWith("E") ? "lan-14" : "wifi-14";
                            break;
                        default:
                            imageName = "printer-14";
                            break;
                    }
                }
            }
            else
            {
                // Also reached when the communication does not implement IPrinterConnected at all.
                imageName = "disconnected-14";
            }

            return imageName;
        }

        public static string ConnectionStatusString(IPrinter printer)
        {
            if (printer.PrinterCommunication is DummyPrinterCommunication)
            {
                return PrinterSelectionLoc.Virtual;
            }
            // A communication that is neither DummyPrinterCommunication nor IPrinterConnected
            // makes the as-cast yield null, so this line throws NullReferenceException.
            if ((printer.PrinterCommunication as IPrinterConnected).Connected)
            {
                return PrinterSelectionLoc.Connected;
            }
            else
            {
                return PrinterSelectionLoc.Disconnected;
            }
        }

        public static string ImageName(IPrinter printer, bool largeImage = false, bool respectTwin = false)
        {
            string imageName = "";

            // Unlisted driver names fall back to the 4XL image. For example, "DYMO LabelWriter
            // 550" with largeImage gives "lw-550-large".
            switch (printer.DriverName)
            {
                case "DYMO MobileLabeler":
                    imageName = "ml";
                    break;
                case "DYMO LabelWriter Wireless":
                    imageName = "lww";
                    break;
                case "DYMO LabelWriter 450":
                    imageName = "lw-450";
                    break;
                case "DYMO LabelWriter 450 Turbo":
                    imageName = "lw-450-t";
                    break;
                case "DYMO LabelWriter 450 Twin Turbo":
                    var pref = ServiceLocator.Instance.CreateServiceFromInterface<IDesktopPreferenceService>().Value;
                    // With respectTwin false, a printer listed in the BothRollPrinters preference
                    // shows both rolls. Otherwise, including every call with respectTwin true, the
                    // image follows the selected roll, which requires the communication to
                    // implement IRollSelection.
                    if (!respectTwin && pref.BothRollPrinters.Contains(printer.Name))
                        imageName = "lw-450-tt";
                    else
                        imageName = (printer.PrinterCommunication as IRollSelection).RollSelection == RollSelection.Left ? "lw-450-tt-left" : "lw-450-tt-right";
                    break;
                case "DYMO LabelManager 500TS":
                    imageName = "lm-500ts";
                    break;
                case "DYMO LabelManager PnP":
                    imageName = "lmpnp";
                    break;
                case "DYMO LabelWriter 450 DUO Label":
                case "DYMO LabelWriter 450 DUO Tape":
                    imageName = "lw-450-duo";
                    break;
                case "DYMO LabelManager 280":
                    imageName = "lm-280";
                    break;
                case "DYMO LabelManager 420P":
                    imageName = "lm-420-p";
                    break;
                case "DYMO LabelWriter 4XL":
                    imageName = "lw-4-xl";
                    break;
                case "DYMO LabelWriter 550":
                    imageName = "lw-550";
                    break;
                case "DYMO LabelWriter 550 Turbo":
                    imageName = "lw-550-turbo";
                    break;
                case "DYMO LabelWriter 5XL":
                    imageName = "lw-5xl";
                    break;
                case "DYMO LabelWriter 550 Pro":
                    imageName = "lw-550-pro";
                    break;
                case "DYMO LabelWriter 5XL Pro":
                    imageName = "lw-5xl-pro";
                    break;
                case "DYMO LabelWriter 550 Twin Pro":
                    imageName = "lw-550-twin";
                    break;
                default:
                    imageName = "lw-4-xl";
                    break;
            }

            if (largeImage)
            {
                imageName += "-large";
            }

            return imageName;
        }

        public static string BatteryImageName(IBattery battery)
        {
            string imageName;
            // Charging takes precedence over the charge level.
            if (battery.IsCharging)
            {
                imageName = "battery-charging-14";
            }
            else if (battery.BatteryLevel >= 10)
            {
                // Uses the first digit of the level, so 57 becomes "battery-5-14". 100 is capped
                // at 99, so it becomes "battery-9-14".
                imageName = string.Format("battery-{0}-14", Math.Min(battery.BatteryLevel, 99).ToString()[0]);
            }
            else
            {
                // Levels below 10, including negative ones, use the lowest icon. Levels 10 to 19
                // also map to "battery-1-14" through the first-digit rule.
                imageName = "battery-1-14";
            }

            return imageName;
        }
    }
}
