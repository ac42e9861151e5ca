// Stands in for the label engine of the maker's SDK: what a printer is and what its communication can do.
using System;
using System.Collections.Generic;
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
    }

    public interface IPrint
    {
        /// <summary>Prints each label copies times; false when the printer is not connected.</summary>
        bool Print(IEnumerable<DYMO.LabelAPI.Interfaces.ILabel<DYMO.LabelAPI.Interfaces.ILayoutManager>> labels, int copies);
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
}

namespace DYMO.LabelAPI
{
    public enum ERollValidity { Valid, Okey, Invalid }
}
