using System.Windows.Input;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.DCDesktop.Misc;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// The printer status dialog of a printer: its state, error and user guide, and the status pane of its kind
	/// (PrinterVM) where it has one.
	/// </summary>
	[Storyboard("PrinterStatus", "PrinterStatus")]
	public class PrinterStatusViewModel : BaseViewModelWithServices
	{
		ICommand _closeCommand, _openUserGuideCommand, _configureNetworkCommand;

		public PrinterStatusViewModel(IPrinter printer)
		{
			Printer = printer;
			UserGuideWrapper = new PrinterUserGuideWrapper(printer.DisplayName, null);
			if (printer.PrinterCommunication is IRollStatus rollStatus)
				PrinterVM = new RollDetectionStatusViewModel(rollStatus);
		}

		public IPrinter Printer { get; }

		/// <summary>The status pane of the printer's kind; null for a kind with none.</summary>
		public BaseViewModel PrinterVM { get; set; }

		/// <summary>A second pane shown under the status (network settings).</summary>
		public BaseViewModel SecondaryContent { get; set; }

		public PrinterUserGuideWrapper UserGuideWrapper { get; }

		/// <summary>The error the printer reports; null where it reports none.</summary>
		public string PrinterError => (Printer.PrinterCommunication as IPrinterError)?.Error;

		public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow()));

		public ICommand OpenUserGuideCommand => _openUserGuideCommand ?? (_openUserGuideCommand = new DelegateCommand(OpenUserGuide));

		public ICommand ConfigureNetworkCommand => _configureNetworkCommand ?? (_configureNetworkCommand = new DelegateCommand(ConfigureNetwork));

		void OpenUserGuide()
		{
		}

		void ConfigureNetwork()
		{
		}
	}

	/// <summary>The status pane of a wireless LabelWriter.</summary>
	[Storyboard("PrinterStatus", "LWWStatus")]
	public class LWWStatusViewModel : BaseViewModelWithServices { }

	/// <summary>The status pane of a two-roll LabelWriter.</summary>
	[Storyboard("PrinterStatus", "TwinTurboStatus")]
	public class TwinTurboStatusViewModel : BaseViewModelWithServices { }

	/// <summary>The status pane of a printer that reports its roll.</summary>
	[Storyboard("PrinterStatus", "RollDetectionStatus")]
	public class RollDetectionStatusViewModel : BaseViewModelWithServices
	{
		public RollDetectionStatusViewModel(IRollStatus rollStatus)
		{
			RollStatus = rollStatus;
		}

		public IRollStatus RollStatus { get; }
	}

	/// <summary>The status pane of a mobile labeler: its cutter and Bluetooth settings.</summary>
	[Storyboard("PrinterStatus", "MLStatus")]
	public class MLStatusViewModel : BaseViewModelWithServices
	{
		ICommand _hideCutterCommand, _exposeCutterCommand;

		public MLStatusViewModel(IPrinter printer)
		{
			Printer = printer;
		}

		public IPrinter Printer { get; }

		public bool CanConnectToPrinter => (Printer.PrinterCommunication as IPrinterConnected)?.Connected == true;

		public bool IsCutterExposed { get; private set; }

		public ICommand HideCutterCommand => _hideCutterCommand ?? (_hideCutterCommand = new DelegateCommand(HideCutter));

		public ICommand ExposeCutterCommand => _exposeCutterCommand ?? (_exposeCutterCommand = new DelegateCommand(ExposeCutter));

		void HideCutter()
		{
		}

		void ExposeCutter()
		{
		}
	}
}
