using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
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
		/// <summary>The setting giving the address of a printer's user guide, {0} standing for its driver name (the code
		/// names no address, so without it there is no guide).</summary>
		public const string UserGuideVariable = "DYMO_USER_GUIDE_URL";

		ICommand _closeCommand, _openUserGuideCommand, _configureNetworkCommand;
		BaseViewModel _secondaryContent;

		public PrinterStatusViewModel(IPrinter printer)
		{
			Printer = printer;
			var guide = Environment.GetEnvironmentVariable(UserGuideVariable);
			UserGuideWrapper = new PrinterUserGuideWrapper(printer.DisplayName, guide == null ? null : string.Format(guide, Uri.EscapeDataString(printer.DriverName)));
			var communication = printer.PrinterCommunication;
			if (communication is IBattery)
				PrinterVM = new MLStatusViewModel(printer);
			else if (communication is IRollSelection)
				PrinterVM = new TwinTurboStatusViewModel(printer);
			else if (communication is ILANConfiguration lan)
				PrinterVM = new LWWStatusViewModel(lan, communication as IPrinterConnected);
			else if (communication is IRollStatus rollStatus)
				PrinterVM = new RollDetectionStatusViewModel(rollStatus);
		}

		public IPrinter Printer { get; }

		/// <summary>The status pane of the printer's kind; null for a kind with none.</summary>
		public BaseViewModel PrinterVM { get; set; }

		/// <summary>A second pane shown under the status (network settings).</summary>
		public BaseViewModel SecondaryContent
		{
			get { return _secondaryContent; }
			set { _secondaryContent = value; OnPropertyChanged(); }
		}

		public PrinterUserGuideWrapper UserGuideWrapper { get; }

		/// <summary>The error the printer reports; null where it reports none.</summary>
		public string PrinterError => (Printer.PrinterCommunication as IPrinterError)?.Error;

		public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow()));

		public ICommand OpenUserGuideCommand => _openUserGuideCommand ?? (_openUserGuideCommand = new DelegateCommand(OpenUserGuide));

		public ICommand ConfigureNetworkCommand => _configureNetworkCommand ?? (_configureNetworkCommand = new DelegateCommand(ConfigureNetwork));

		void OpenUserGuide()
		{
			if (UserGuideWrapper.Url != null)
				ServiceLocator.Instance.CreateTypeFromInterface<IProcessHelper>().StartProcess(UserGuideWrapper.Url);
		}

		/// <summary>Shows the LAN configuration pane under the status; saving or cancelling there closes it.</summary>
		void ConfigureNetwork()
		{
			if (Printer.PrinterCommunication is ILANConfiguration lan)
				SecondaryContent = new LANConfigurationViewModel(lan, () => SecondaryContent = null);
		}
	}

	/// <summary>
	/// The status pane of a wireless LabelWriter: its client and access point modes, read from the printer in the
	/// background as the pane opens; until then they can't be changed, and the switches' values are not sent.
	/// </summary>
	[Storyboard("PrinterStatus", "LWWStatus")]
	public class LWWStatusViewModel : BaseViewModelWithServices
	{
		readonly ILANConfiguration _lan;
		readonly IPrinterConnected _connected;
		bool _read, _isClientModeOn, _isAPModeOn;

		public LWWStatusViewModel(ILANConfiguration lan, IPrinterConnected connected)
		{
			_lan = lan;
			_connected = connected;
			Task.Run(() => (lan.IsClientModeOn, lan.IsAPModeOn)).ContinueWith(modes =>
				ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper>().InvokeOnMainThread(() =>
				{
					(_isClientModeOn, _isAPModeOn) = modes.Result;
					_read = true;
					OnPropertyChanged(nameof(IsClientModeOn));
					OnPropertyChanged(nameof(IsAPModeOn));
					OnPropertyChanged(nameof(ConfigEnabled));
				}));
		}

		/// <summary>The modes can be changed once read from the connected printer.</summary>
		public bool ConfigEnabled => _read && _connected?.Connected == true;

		public bool IsClientModeOn
		{
			get { return _isClientModeOn; }
			set
			{
				_isClientModeOn = value;
				if (_read)
					_lan.IsClientModeOn = value;
				OnPropertyChanged();
			}
		}

		public bool IsAPModeOn
		{
			get { return _isAPModeOn; }
			set
			{
				_isAPModeOn = value;
				if (_read)
					_lan.IsAPModeOn = value;
				OnPropertyChanged();
			}
		}
	}

	/// <summary>The status pane of a two-roll LabelWriter: whether it prints on both rolls.</summary>
	[Storyboard("PrinterStatus", "TwinTurboStatus")]
	public class TwinTurboStatusViewModel : BaseViewModelWithServices
	{
		readonly IPrinter _printer;

		public TwinTurboStatusViewModel(IPrinter printer)
		{
			_printer = printer;
		}

		/// <summary>The printers that print on both rolls are kept in the preferences.</summary>
		public bool UseBothRolls
		{
			get { return DesktopPreferenceService.BothRollPrinters.Contains(_printer.Name); }
			set
			{
				DesktopPreferenceService.BothRollPrinters.Remove(_printer.Name);
				if (value)
					DesktopPreferenceService.BothRollPrinters.Add(_printer.Name);
				OnPropertyChanged();
			}
		}
	}

	/// <summary>
	/// The LAN configuration pane of a printer: a copy of its IPv4 settings, edited and then sent to the printer by
	/// Save; Cancel drops them. Both close the pane.
	/// </summary>
	[Storyboard("PrinterStatus", "LANConfiguration")]
	public class LANConfigurationViewModel : BaseViewModelWithServices
	{
		readonly ILANConfiguration _printer;
		readonly Action _close;
		bool _isSettingConfiguration;
		ICommand _saveCommand, _cancelCommand;

		public LANConfigurationViewModel(ILANConfiguration printer, Action close)
		{
			_printer = printer;
			_close = close;
			LANConfiguration = printer.GetLANConfiguration();
		}

		public LANConfiguration LANConfiguration { get; }

		/// <summary>True while the settings are sent to the printer.</summary>
		public bool IsSettingConfiguration
		{
			get { return _isSettingConfiguration; }
			set { _isSettingConfiguration = value; OnPropertyChanged(); }
		}

		public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new DelegateCommand(Save));

		public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(_close));

		void Save()
		{
			IsSettingConfiguration = true;
			_printer.SetLANConfiguration(LANConfiguration);
			IsSettingConfiguration = false;
			_close();
		}
	}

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

		public bool IsCutterExposed => (Printer.PrinterCommunication as ICutter)?.IsCutterExposed == true;

		/// <summary>The printer's Bluetooth discoverability, one radio button each: the one turned on is sent to it.</summary>
		public bool IsBTGeneral
		{
			get { return IsDiscovery(EBluetoothDiscovery.General); }
			set { SetDiscovery(EBluetoothDiscovery.General, value); }
		}

		public bool IsBTLimited
		{
			get { return IsDiscovery(EBluetoothDiscovery.Limited); }
			set { SetDiscovery(EBluetoothDiscovery.Limited, value); }
		}

		public bool IsBTNotDiscoverable
		{
			get { return IsDiscovery(EBluetoothDiscovery.Off); }
			set { SetDiscovery(EBluetoothDiscovery.Off, value); }
		}

		bool IsDiscovery(EBluetoothDiscovery discovery) => (Printer.PrinterCommunication as IBluetoothDiscovery)?.BluetoothDiscovery == discovery;

		void SetDiscovery(EBluetoothDiscovery discovery, bool on)
		{
			if (!on || !(Printer.PrinterCommunication is IBluetoothDiscovery bluetooth))
				return;
			bluetooth.BluetoothDiscovery = discovery;
			OnPropertyChanged(nameof(IsBTGeneral));
			OnPropertyChanged(nameof(IsBTLimited));
			OnPropertyChanged(nameof(IsBTNotDiscoverable));
		}

		public ICommand HideCutterCommand => _hideCutterCommand ?? (_hideCutterCommand = new DelegateCommand(HideCutter));

		public ICommand ExposeCutterCommand => _exposeCutterCommand ?? (_exposeCutterCommand = new DelegateCommand(ExposeCutter));

		void HideCutter()
		{
			(Printer.PrinterCommunication as ICutter)?.HideCutter();
			OnPropertyChanged(nameof(IsCutterExposed));
		}

		void ExposeCutter()
		{
			(Printer.PrinterCommunication as ICutter)?.ExposeCutter();
			OnPropertyChanged(nameof(IsCutterExposed));
		}
	}
}
