// Stands in for the maker's SDK over the label engine replacement: the printers (the engine's stand-in printers) and
// printing through them, which writes one PNG per printed label.
using System;
using System.Collections.Generic;
using System.Linq;
using DymoSDK.Enums;
using DymoSDK.Interfaces;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Public.Interfaces;

namespace DymoSDK.Implementations
{
    public class DymoPrinter
    {
        public static DymoPrinter Instance { get; } = new DymoPrinter();

        public IEnumerable<IPrinter> GetPrinters() => PrinterList.All.OfType<StandInPrinter>().Select(p => new Printer(p)).ToList();

        /// <summary>Names the program that prints, for the maker's usage statistics; none are sent from here.</summary>
        public void SetAnalyticsData(AppTypeSDK appType)
        {
        }

        public bool PrintLabel(DymoLabel label, string printerName, int copies, bool isJobToFile, bool collate, int rollSelection, bool chainMarks, bool barcodeAndGraphicsQuality)
        {
            return PrintLabel(new[] { label }, printerName, copies, isJobToFile, collate, rollSelection, chainMarks, barcodeAndGraphicsQuality);
        }

        /// <summary>
        /// Prints each label copies times on the named printer; false when it is not connected. The stand-in printers
        /// have one roll, one quality and no cutter, so the other settings change nothing. Throws for an unknown printer.
        /// </summary>
        public bool PrintLabel(IEnumerable<DymoLabel> labels, string printerName, int copies, bool isJobToFile, bool collate, int rollSelection, bool chainMarks, bool barcodeAndGraphicsQuality)
        {
            var printer = PrinterList.Find(printerName) ?? throw new ArgumentException("No printer named \"" + printerName + "\".");
            return ((IPrint)printer.PrinterCommunication).Print(labels.Select(l => l.Label).ToList(), copies, false, null);
        }

        /// <summary>A 550 printer is one that reports its inserted roll.</summary>
        public bool Is550Printer(string printerName) => PrinterList.Find(printerName)?.PrinterCommunication is IRollStatus;

        /// <summary>The roll inserted in a 550 printer, or null.</summary>
        public IConsumableInfo550Printer GetCurrentLabelInsertedIn550Printer(string printerName)
        {
            var roll = (PrinterList.Find(printerName)?.PrinterCommunication as IRollStatus)?.CurrentConsumable;
            return roll == null ? null : new ConsumableInfo550Printer(roll.Name);
        }
    }

    internal class Printer : IPrinter
    {
        private readonly StandInPrinter _printer;

        public Printer(StandInPrinter printer)
        {
            _printer = printer;
        }

        public string Name => _printer.Name;

        public string DriverName => _printer.DriverName;

        public string PrinterType => _printer.Kind + "Printer";

        public bool IsConnected => _printer.Connected;

        /// <summary>The stand-in printers are attached by USB.</summary>
        public bool IsLocal => true;

        public bool IsAutoCutSupported => _printer.IsAutoCutSupported;

        public bool IsTwinTurbo => _printer.IsTwinTurbo;
    }

    internal class ConsumableInfo550Printer : IConsumableInfo550Printer
    {
        public ConsumableInfo550Printer(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
