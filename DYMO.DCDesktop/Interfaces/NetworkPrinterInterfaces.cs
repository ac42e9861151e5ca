using System.Collections.Generic;
using System.Threading.Tasks;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Interfaces
{
	/// <summary>The host's printer queues: those installed, and adding one for a printer found on the network.</summary>
	public interface INetworkPrinterHelper
	{
		IEnumerable<string> GetInstalledPrinterNames();

		/// <summary>True where the host made the queue; optionalName names it instead of the printer's own name.</summary>
		Task<bool> AddPrinterFromHost(DiscoveredPrinter printer, string optionalName = null);
	}
}

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	public interface IPrinterConnectedHelper
	{
		bool IsPrinterConnected(IPrinter target);
	}
}
