// Stands in for the printers the label engine of the maker's SDK talks to: a plain stand-in device. The printers are
// listed in Data/printers.json; printing renders each label and writes one PNG per printed label into the folder
// that the DYMO_PRINT_OUTPUT environment variable names (mirrored where the job says so), and writes one line per job,
// naming its print quality, to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Interfaces;
using DYMO.LabelAPI.Mac.Printers;
using DYMO.LabelAPI.Public.Implementations;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Printers
{
    public class StandInPrinter : IPrinter
    {
        public string Name { get; set; }
        public string DisplayName => Name;
        public string DriverName { get; set; }
        /// <summary>LabelWriter or Tape.</summary>
        public string Kind { get; set; }
        public bool IsTwinTurbo { get; set; }
        public bool IsAutoCutSupported { get; set; }
        /// <summary>Print resolution (dots per inch) of the written PNGs.</summary>
        public int Dpi { get; set; } = 300;
        public bool Connected { get; set; } = true;
        /// <summary>The LabelName of the inserted roll, for a printer that reports its roll (a 550).</summary>
        public string Roll { get; set; }
        public int LabelsRemaining { get; set; }

        private IPrinterCommunication _communication;
        public IPrinterCommunication PrinterCommunication => _communication ??= Roll == null ? new StandInPrinterCommunication(this) : new StandInRollPrinterCommunication(this);
    }

    /// <summary>The communication of a virtual printer: one chosen for designing, with no device behind it.</summary>
    public class DummyPrinterCommunication : IPrinterCommunication, IPrinterConnected
    {
        public bool Connected => false;
        public event EventHandler<bool> ConnectionChanged { add { } remove { } }
    }

    /// <summary>The stand-in printers of this machine, read from Data/printers.json.</summary>
    public static class PrinterList
    {
        /// <summary>The environment variable naming the folder that printed labels are written to as PNG files.</summary>
        public const string OutputVariable = "DYMO_PRINT_OUTPUT";

        private static List<StandInPrinter> _all;

        public static IReadOnlyList<IPrinter> All => _all ??= Read();

        /// <summary>The printer of that name, or null.</summary>
        public static IPrinter Find(string name) => All.FirstOrDefault(p => p.Name == name);

        private static List<StandInPrinter> Read()
        {
            using var s = typeof(PrinterList).Assembly.GetManifestResourceStream("DYMO.LabelAPI.Data.printers.json");
            return JsonSerializer.Deserialize<List<StandInPrinter>>(s);
        }
    }
}

namespace DYMO.LabelAPI.Public.Implementations
{
    using DYMO.LabelAPI.Printers;

    public class StandInPrinterCommunication : IPrinterCommunication, IPrinterConnected, IPrint, IMacPrinter
    {
        private static int _jobs;
        protected readonly StandInPrinter _printer;

        public StandInPrinterCommunication(StandInPrinter printer) { _printer = printer; }

        public bool Connected => _printer.Connected;
        public event EventHandler<bool> ConnectionChanged { add { } remove { } }
        /// <summary>Every stand-in printer is attached by USB.</summary>
        public MacPrinterInfo Printer { get; } = new MacPrinterInfo { connectionType = MacConnectionType.Usb };

        public bool Print(IEnumerable<ILabel<ILayoutManager>> labels, int copies, bool mirrored, string quality)
        {
            int job = Interlocked.Increment(ref _jobs);
            if (!Connected)
            {
                Console.WriteLine($"Print job {job} on \"{_printer.Name}\" failed: the printer is not connected");
                return false;
            }
            string folder = Environment.GetEnvironmentVariable(PrinterList.OutputVariable);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            string stamp = DateTime.Now.ToString("yyyyMMdd-HHmmss");
            int count = 0;
            var papers = new List<string>();
            foreach (ILabel<ILayoutManager> label in labels)
            {
                papers.Add(label.LabelInfo?.Name ?? (label as DYMOLabel)?.LabelName);
                for (int copy = 0; copy < Math.Max(1, copies); copy++)
                {
                    byte[] png = LabelRenderer.RenderToPng(label, _printer.Dpi, copy, mirrored);
                    count++;
                    if (!string.IsNullOrEmpty(folder)) File.WriteAllBytes(Path.Combine(folder, $"{stamp}-job{job:D3}-label{count:D3}.png"), png);
                }
            }
            Console.WriteLine($"Printed job {job} on \"{_printer.Name}\": {count} label(s) of {string.Join(", ", papers.Distinct())}"
                + (mirrored ? ", mirrored" : "") + (quality == null ? "" : $", print quality {quality}")
                + (string.IsNullOrEmpty(folder) ? $" ({PrinterList.OutputVariable} not set: no files written)" : $" into {folder}"));
            return true;
        }
    }

    /// <summary>A printer that reports its inserted roll (a 550).</summary>
    public class StandInRollPrinterCommunication : StandInPrinterCommunication, IRollStatus
    {
        public StandInRollPrinterCommunication(StandInPrinter printer) : base(printer) { }
        public ILabelInfo<IPaperInfo> CurrentConsumable => PaperCatalog.Find(_printer.Roll);
        public int LabelsRemaining => _printer.LabelsRemaining;
        public ERollValidity RollValidity => string.IsNullOrEmpty(_printer.Roll) ? ERollValidity.Invalid : CurrentConsumable == null ? ERollValidity.Unknown : ERollValidity.Valid;
        public event EventHandler RollStatusChanged { add { } remove { } }
    }
}
