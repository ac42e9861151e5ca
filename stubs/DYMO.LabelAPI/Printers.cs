// Stands in for the printers the label engine of the maker's SDK talks to: a plain stand-in device. The printers are
// listed in Data/printers.json; printing renders each label and writes one PNG per printed label into the folder
// that the DYMO_PRINT_OUTPUT environment variable names (mirrored where the job says so), and writes one line per job,
// naming its print quality, to the console. The network printers there are found by discovery and join the list once
// the host has a print queue for them (a file of ~/Library/Printers/Queues, as the stand-in makequeues tool in
// stubs/makequeues makes it).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using DYMO.LabelAPI.Enums;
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
        /// <summary>How the Mac reaches it: Usb unless the data says otherwise.</summary>
        public MacConnectionType Connection { get; set; }
        /// <summary>The error the printer reports, or null.</summary>
        public string Error { get; set; }
        /// <summary>The battery level in percent, for a label maker with a battery.</summary>
        public int? BatteryLevel { get; set; }
        public bool IsCharging { get; set; }
        public bool CutterExposed { get; set; }
        public EBluetoothDiscovery BluetoothDiscovery { get; set; }
        /// <summary>The roll printed on, for a printer with two rolls.</summary>
        public RollSelection? RollSelection { get; set; }
        /// <summary>The LAN settings of a printer that has them, and its wireless modes.</summary>
        public LANConfiguration Lan { get; set; }
        public bool ClientMode { get; set; }
        public bool AccessPointMode { get; set; }
        /// <summary>A printer on the network, listed once the host has a queue for it; Model is what it advertises.</summary>
        public bool Network { get; set; }
        public string Model { get; set; }
        /// <summary>The name a network printer advertises, which its queue's device address holds whatever the queue's name.</summary>
        public string NetworkName { get; set; }

        private IPrinterCommunication _communication;
        public IPrinterCommunication PrinterCommunication => _communication ??=
            BatteryLevel != null ? new StandInLabelMakerCommunication(this)
            : RollSelection != null ? new StandInTwinRollPrinterCommunication(this)
            : Lan != null ? new StandInLANPrinterCommunication(this)
            : Roll != null ? new StandInRollPrinterCommunication(this)
            : new StandInPrinterCommunication(this);

        /// <summary>The host's input side: a roll of that paper (a LabelName, or one the catalog lacks) is inserted.</summary>
        public void InsertRoll(string roll, int labelsRemaining)
        {
            Roll = roll;
            LabelsRemaining = labelsRemaining;
            (PrinterCommunication as StandInRollPrinterCommunication)?.RaiseRollStatusChanged();
        }

        /// <summary>This network printer as the host's queue of that name shows it.</summary>
        internal StandInPrinter InstalledAs(string queue)
        {
            var printer = (StandInPrinter)MemberwiseClone();
            printer.NetworkName = Name;
            printer.Name = queue;
            printer._communication = null;
            return printer;
        }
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

        private static List<StandInPrinter> _all, _network;

        /// <summary>The attached printers, then the network printers that the host has a queue for (one list, so a
        /// printer added to it stays).</summary>
        public static IReadOnlyList<IPrinter> All
        {
            get
            {
                Read();
                lock (_all)
                {
                    var queues = Queues();
                    _all.RemoveAll(p => p.Network && !queues.Any(q => q.Queue == p.Name && q.Printer.Model == p.Model));
                    foreach (var (queue, printer) in queues.Where(q => !_all.Any(p => p.Network && p.Name == q.Queue)))
                        _all.Add(printer.InstalledAs(queue));
                }
                return _all;
            }
        }

        /// <summary>The printer of that name, or null.</summary>
        public static IPrinter Find(string name) => All.FirstOrDefault(p => p.Name == name);

        /// <summary>The printers that advertise on the network.</summary>
        public static IEnumerable<StandInPrinter> Discover() => Read();

        /// <summary>The host's print queues: one file each, named after the queue, holding its device address.</summary>
        public static string QueueFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Library", "Printers", "Queues");

        /// <summary>The queues of the network printers.</summary>
        private static List<(string Queue, StandInPrinter Printer)> Queues()
        {
            var queues = new List<(string, StandInPrinter)>();
            if (!Directory.Exists(QueueFolder)) return queues;
            foreach (string file in Directory.GetFiles(QueueFolder).OrderBy(f => f))
            {
                // The device is dnssd://NAME._pdl-datastream._tcp.local./?bidi, NAME being the advertised name.
                string device = File.ReadAllLines(file).FirstOrDefault(l => l.StartsWith("device=dnssd://"))?.Substring("device=dnssd://".Length);
                string advertised = device == null ? null : Uri.UnescapeDataString(device.Split("._pdl-datastream.")[0]);
                StandInPrinter printer = _network.FirstOrDefault(p => p.Name == advertised);
                if (printer != null) queues.Add((Path.GetFileName(file), printer));
            }
            return queues;
        }

        /// <summary>Reads the data once: the attached printers into _all, the network printers into _network.</summary>
        private static List<StandInPrinter> Read()
        {
            if (_network != null) return _network;
            using var s = typeof(PrinterList).Assembly.GetManifestResourceStream("DYMO.LabelAPI.Data.printers.json");
            var options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter(), new IPAddressConverter() } };
            var printers = JsonSerializer.Deserialize<List<StandInPrinter>>(s, options);
            _all = printers.Where(p => !p.Network).ToList();
            return _network = printers.Where(p => p.Network).ToList();
        }

        private class IPAddressConverter : JsonConverter<IPAddress>
        {
            public override IPAddress Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options) => IPAddress.Parse(reader.GetString());
            public override void Write(Utf8JsonWriter writer, IPAddress value, JsonSerializerOptions options) => writer.WriteStringValue(value.ToString());
        }
    }
}

namespace DYMO.LabelAPI.Public.Implementations
{
    using DYMO.LabelAPI.Printers;

    public class StandInPrinterCommunication : IPrinterCommunication, IPrinterConnected, IPrint, IMacPrinter, IPrinterError
    {
        private static int _jobs;
        protected readonly StandInPrinter _printer;

        public StandInPrinterCommunication(StandInPrinter printer) { _printer = printer; }

        public bool Connected => _printer.Connected;
        public event EventHandler<bool> ConnectionChanged { add { } remove { } }
        public MacPrinterInfo Printer => new MacPrinterInfo { connectionType = _printer.Connection };
        public string Error => _printer.Error;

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

    /// <summary>A printer that reports its inserted roll (a 550); a roll change is also told as a change of all its properties.</summary>
    public class StandInRollPrinterCommunication : StandInPrinterCommunication, IRollStatus, INotifyPropertyChanged
    {
        public StandInRollPrinterCommunication(StandInPrinter printer) : base(printer) { }
        public ILabelInfo<IPaperInfo> CurrentConsumable => PaperCatalog.Find(_printer.Roll);
        public int LabelsRemaining => _printer.LabelsRemaining;
        public ERollValidity RollValidity => string.IsNullOrEmpty(_printer.Roll) ? ERollValidity.Invalid : CurrentConsumable == null ? ERollValidity.Unknown : ERollValidity.Valid;
        public event EventHandler RollStatusChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        internal void RaiseRollStatusChanged()
        {
            RollStatusChanged?.Invoke(this, EventArgs.Empty);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }

    /// <summary>A LabelWriter with two rolls (twin turbo).</summary>
    public class StandInTwinRollPrinterCommunication : StandInPrinterCommunication, IRollSelection
    {
        public StandInTwinRollPrinterCommunication(StandInPrinter printer) : base(printer) { }
        public RollSelection RollSelection => _printer.RollSelection.Value;
    }

    /// <summary>A label maker with a battery, a cutter and Bluetooth.</summary>
    public class StandInLabelMakerCommunication : StandInPrinterCommunication, IBattery, ICutter, IBluetoothDiscovery
    {
        public EBluetoothDiscovery BluetoothDiscovery { get => _printer.BluetoothDiscovery; set => _printer.BluetoothDiscovery = value; }
        public StandInLabelMakerCommunication(StandInPrinter printer) : base(printer) { }
        public int BatteryLevel => _printer.BatteryLevel.Value;
        public bool IsCharging => _printer.IsCharging;
        public event EventHandler<int> BatteryLevelChanged { add { } remove { } }
        public bool IsCutterExposed => _printer.CutterExposed;
        public void ExposeCutter() => _printer.CutterExposed = true;
        public void HideCutter() => _printer.CutterExposed = false;
    }

    /// <summary>A wireless LabelWriter with LAN settings.</summary>
    public class StandInLANPrinterCommunication : StandInPrinterCommunication, ILANConfiguration
    {
        public StandInLANPrinterCommunication(StandInPrinter printer) : base(printer) { }
        public LANConfiguration GetLANConfiguration() => new LANConfiguration { IPv4DHCPEnabled = _printer.Lan.IPv4DHCPEnabled, IPv4Address = _printer.Lan.IPv4Address, IPv4SubnetMask = _printer.Lan.IPv4SubnetMask, IPv4DefaultGateway = _printer.Lan.IPv4DefaultGateway };

        public bool SetLANConfiguration(LANConfiguration configuration)
        {
            _printer.Lan = configuration;
            Console.WriteLine($"LAN settings of \"{_printer.Name}\": " + (configuration.IPv4DHCPEnabled ? "DHCP" : $"{configuration.IPv4Address} mask {configuration.IPv4SubnetMask} gateway {configuration.IPv4DefaultGateway}"));
            return true;
        }

        public bool IsClientModeOn { get => _printer.ClientMode; set => _printer.ClientMode = value; }
        public bool IsAPModeOn { get => _printer.AccessPointMode; set => _printer.AccessPointMode = value; }
    }
}
