using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DCDesktop.Interfaces;
using DYMO.LabelAPI.Printers;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>A printer found on the network: its advertised name and model.</summary>
	public class DiscoveredPrinter
	{
		public DiscoveredPrinter(string displayName, string model)
		{
			DisplayName = displayName;
			Model = model;
		}

		public string DisplayName { get; }

		public string Model { get; }
	}

	/// <summary>
	/// The add network printer dialog: the printers found on the network, the one chosen and an optional name for it;
	/// Next installs it on the host, then the dialog tells whether that worked.
	/// </summary>
	[Storyboard("AddNetworkPrinter", "AddNetworkPrinter")]
	public class AddNetworkPrinterViewModel : BaseViewModelWithServices
	{
		ICommand _nextCommand, _cancelCommand, _searchForPrintersCommand;
		DiscoveredPrinter _selectedPrinter;
		bool _printersFound, _isInstalling, _isComplete, _isOnFirstPage = true;

		public ObservableCollection<DiscoveredPrinter> DiscoveredPrinters { get; } = new ObservableCollection<DiscoveredPrinter>();

		public DiscoveredPrinter SelectedPrinter
		{
			get { return _selectedPrinter; }
			set { _selectedPrinter = value; OnPropertyChanged(); }
		}

		public string DesiredPrinterName { get; set; }

		public bool PrintersFound
		{
			get { return _printersFound; }
			set { _printersFound = value; OnPropertyChanged(); }
		}

		public bool IsOnFirstPage
		{
			get { return _isOnFirstPage; }
			set { _isOnFirstPage = value; OnPropertyChanged(); }
		}

		public bool IsInstalling
		{
			get { return _isInstalling; }
			set { _isInstalling = value; OnPropertyChanged(); }
		}

		public bool IsComplete
		{
			get { return _isComplete; }
			set { _isComplete = value; OnPropertyChanged(); }
		}

		public bool HasError { get; private set; }

		public ICommand NextCommand => _nextCommand ?? (_nextCommand = new DelegateCommand(Next, () => SelectedPrinter != null && IsOnFirstPage));

		public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow(IsComplete && !HasError)));

		public ICommand SearchForPrintersCommand => _searchForPrintersCommand ?? (_searchForPrintersCommand = new DelegateCommand(SearchForPrinters));

		/// <summary>The printers that the device layer finds on the network and the host has no queue for yet (a queue,
		/// whatever its name, holds the device address of the printer's network name).</summary>
		void SearchForPrinters()
		{
			DiscoveredPrinters.Clear();
			var installed = ServiceLocator.Instance.CreateTypeFromInterface<INetworkPrinterHelper>().GetInstalledPrinterNames().Select(PrinterList.Find).OfType<StandInPrinter>().ToList();
			foreach (var printer in PrinterList.Discover().Where(p => !installed.Any(i => i.NetworkName == p.Name)))
				DiscoveredPrinters.Add(new DiscoveredPrinter(printer.Name, printer.Model));
			PrintersFound = DiscoveredPrinters.Count > 0;
		}

		async void Next()
		{
			IsOnFirstPage = false;
			IsInstalling = true;
			HasError = !await Install();
			IsInstalling = false;
			IsComplete = true;
			DYMOCommandManager.Instance.InvalidateRequerySuggested();
		}

		async Task<bool> Install()
		{
			try
			{
				return await ServiceLocator.Instance.CreateTypeFromInterface<INetworkPrinterHelper>().AddPrinterFromHost(SelectedPrinter, DesiredPrinterName);
			}
			catch (System.Exception)
			{
				return false;
			}
		}
	}
}
