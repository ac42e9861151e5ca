/*
 * Lists the printers macOS has installed and adds a network DYMO printer as a system print queue
 * by launching a command-line tool. AddPrinterFromHost builds the tool's arguments from the
 * printer's model, a queue name and the printer's Bonjour service name. It then waits on the
 * process and a fixed delay together, and reports success from the exit code.
 */
using System;
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.ViewModels;
using AppKit;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Text;

namespace DYMO.DCDesktop.Mac.Helpers
{
    [DYMOExport(typeof(INetworkPrinterHelper))]
    public class MacNetworkPrinterHelper : INetworkPrinterHelper
    {
        public IEnumerable<string> GetInstalledPrinterNames()
        {
            return NSPrinter.PrinterNames;
        }


        /// <summary>
        /// Creates a system print queue by running the macOS makequeues tool (or the one that
        /// DYMO_MAKEQUEUES_PATH names). The result is true only for exit code 0.
        /// </summary>
        public async Task<bool> AddPrinterFromHost(DiscoveredPrinter printer, string optionalName = null)
        {
            // A null or empty optionalName falls back to the printer's display name.
            var printerName = optionalName;
            if(string.IsNullOrEmpty(printerName))
            {
                printerName = printer.DisplayName;
            }
            // The tool's path comes from DYMO_MAKEQUEUES_PATH where that is set (the stand-in tool of stubs/makequeues).
            var startInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("DYMO_MAKEQUEUES_PATH") ?? "/System/Library/SystemConfiguration/PrinterNotifications.bundle/Contents/MacOS/makequeues");
            
            var sb = new StringBuilder();
            // An unknown model makes GetPPDPathForPrinter throw before any process starts. Because
            // the method is async, the returned task faults instead of the call throwing.
            sb.Append($@"-d ""{GetPPDPathForPrinter(printer)}"" ");
            sb.Append($@"-q ""{EscapeArgument(printerName)}"" ");
            sb.Append($@"-v dnssd://{Uri.EscapeUriString(printer.DisplayName)}._pdl-datastream._tcp.local./?bidi");
            startInfo.Arguments = sb.ToString();
            // Written by the background task and read only after both tasks have finished.
            int exitCode = 0;
            var launchTask = Task.Run(() =>
            {
                var process = Process.Start(startInfo);
                process.WaitForExit();
                exitCode = process.ExitCode;
            });

            var timeoutTask = Task.Delay(3000);

            // The call lasts at least 3 seconds and then waits as long as the process runs. If the
            // process fails to start, launchTask faults and the exception is rethrown here.
            await Task.WhenAll(launchTask, timeoutTask);

            return exitCode == 0;
        }

        private static string EscapeArgument(string value)
        {
            if (value == null) return value;
            // Backslashes are doubled first so the backslashes added for quotes are not doubled
            // again; e.g. a"b\ becomes a\"b\\.
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        private string GetPPDPathForPrinter(DiscoveredPrinter printer)
        {
            string ppdName;
            switch (printer.Model)
            {
                case "LabelManager Wireless PnP":
                    ppdName = "lmpnpw.ppd.gz";
                    break;
                case "LabelWriter Wireless":
                    ppdName = "lww.ppd.gz";
                    break;
                case "LabelWriter 550 Turbo":
                    ppdName = "lw550.ppd.gz";
                    break;
                case "LabelWriter 5XL":
                    ppdName = "lw5xl.ppd.gz";
                    break;
                default:
                    throw new ArgumentException("Unknown printer model");
            }
            return $"/Library/Printers/PPDs/Contents/Resources/{ppdName}";
        }
    }
}
