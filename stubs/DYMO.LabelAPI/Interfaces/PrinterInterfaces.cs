// Stands in for the label engine of the maker's SDK: what a printer is and what its communication can do.
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using DYMO.LabelAPI.Enums;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Mac.Printers;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    public interface IPrinter
    {
        string Name { get; }
        string DisplayName { get; }
        /// <summary>The printer's driver, e.g. "DYMO LabelWriter 450".</summary>
        string DriverName { get; }
        /// <summary>Implements IPrinterConnected and IPrint; a printer that reports its roll also IRollStatus.</summary>
        IPrinterCommunication PrinterCommunication { get; }
    }
}

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface IPrinterCommunication { }

    public interface IPrinterConnected
    {
        bool Connected { get; }
        event EventHandler<bool> ConnectionChanged;
    }

    public interface IPrint
    {
        /// <summary>Prints each label copies times, mirrored (flipped left to right) or not, at the named print quality;
        /// false when the printer is not connected.</summary>
        bool Print(IEnumerable<ILabel<ILayoutManager>> labels, int copies, bool mirrored, string quality);
    }

    /// <summary>A printer that reads the roll inserted in it.</summary>
    public interface IRollStatus
    {
        bool Connected { get; }
        /// <summary>The inserted roll's paper, or null when none is inserted.</summary>
        ILabelInfo<IPaperInfo> CurrentConsumable { get; }
        int LabelsRemaining { get; }
        ERollValidity RollValidity { get; }
        event EventHandler RollStatusChanged;
    }

    /// <summary>A printer with a battery.</summary>
    public interface IBattery
    {
        /// <summary>Percent, 0 to 100.</summary>
        int BatteryLevel { get; }
        bool IsCharging { get; }
        event EventHandler<int> BatteryLevelChanged;
    }

    /// <summary>A printer with two rolls (twin turbo).</summary>
    public interface IRollSelection
    {
        RollSelection RollSelection { get; }
    }

    public interface IPrinterError
    {
        /// <summary>The printer's current error, or empty.</summary>
        string Error { get; }
    }

    /// <summary>A network printer whose LAN settings can be configured: its addressing and its wireless modes.</summary>
    public interface ILANConfiguration
    {
        /// <summary>A copy of the printer's LAN settings.</summary>
        LANConfiguration GetLANConfiguration();
        /// <summary>Sends the settings to the printer; false where it refuses them.</summary>
        bool SetLANConfiguration(LANConfiguration configuration);
        /// <summary>Joins a wireless network as a client.</summary>
        bool IsClientModeOn { get; set; }
        /// <summary>Offers its own wireless access point.</summary>
        bool IsAPModeOn { get; set; }
    }

    /// <summary>The IPv4 settings of a network printer.</summary>
    public class LANConfiguration
    {
        public bool IPv4DHCPEnabled { get; set; }
        public System.Net.IPAddress IPv4Address { get; set; }
        public System.Net.IPAddress IPv4SubnetMask { get; set; }
        public System.Net.IPAddress IPv4DefaultGateway { get; set; }
    }

    /// <summary>How a Bluetooth printer lets others find it.</summary>
    public enum EBluetoothDiscovery { General, Limited, Off }

    /// <summary>A Bluetooth printer whose discoverability can be set.</summary>
    public interface IBluetoothDiscovery
    {
        EBluetoothDiscovery BluetoothDiscovery { get; set; }
    }

    /// <summary>A label maker whose cutter blade can be exposed for cleaning and hidden again.</summary>
    public interface ICutter
    {
        bool IsCutterExposed { get; }
        void ExposeCutter();
        void HideCutter();
    }
}

namespace DYMO.LabelAPI.Mac.Interfaces
{
    public interface IMacPrinter
    {
        MacPrinterInfo Printer { get; }
    }

    /// <summary>The connection types under the names the printer status pages compare with.</summary>
    public static class PrinterConnectionType
    {
        public const MacConnectionType PCT_USB = MacConnectionType.Usb;
    }
}

namespace DYMO.LabelAPI.Mac.Printers
{
    public enum MacConnectionType { Usb, Bluetooth, Lan, Wifi }

    /// <summary>How the Mac reaches a printer.</summary>
    public class MacPrinterInfo
    {
        public MacConnectionType connectionType { get; set; }
    }
}

namespace DYMO.LabelAPI.Enums
{
    public enum RollSelection { Auto, Left, Right }
}

namespace DYMO.LabelAPI
{
    /// <summary>What a printer that reads its roll says of it (Okey is another name of Valid); Unknown: a roll the printer does not recognise.</summary>
    public enum ERollValidity
    {
        [Display(Name = "Labels detected")] Valid,
        [Display(Name = "Labels detected")] Okey = Valid,
        [Display(Name = "Labels not supported")] Invalid,
        [Display(Name = "Unknown labels detected")] Unknown,
    }
}

namespace DYMO.LabelAPI.Public.Interfaces
{
    /// <summary>The roll validities under the name the roll detection page compares with.</summary>
    public static class PrinterConsumableValidity
    {
        public const ERollValidity Unknown = ERollValidity.Unknown;
    }
}
