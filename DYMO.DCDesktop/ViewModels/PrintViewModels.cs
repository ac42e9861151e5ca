using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Misc;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// The print settings dialog: copies, collation, mirror, quality, and which labels to print (all, the current
	/// one, or a range such as "1-3, 5" of the labels the imported data makes); Print sends them to the printer.
	/// </summary>
	[Storyboard("PrintSettings", "PrintSettings")]
	public class PrintRegionViewModel : BaseViewModelWithServices
	{
		readonly IPrinter _printer;
		int _numCopies = 1;
		bool _printAll = true, _printCurrent, _printRange, _printRangeHasErrors, _isMirrored;
		EDesktopPrintQuality _printQuality;
		string _printRangeText = "";
		ICommand _printCommand, _closeCommand, _printRangeSelectedCommand;

		public PrintRegionViewModel()
		{
			_printer = DesktopPreferenceService.CurrentPrinter;
			// The printer settings page's saved values are the starting values.
			_numCopies = DesktopPreferenceService.NumCopies;
			Collate = DesktopPreferenceService.Collate;
			_isMirrored = DesktopPreferenceService.Mirror;
			_printQuality = DesktopPreferenceService.PrintQuality;
		}

		public ILabel<ILayoutManager> CurrentLabel => LabelService.CurrentLabel;

		/// <summary>How many labels there are to print: one per imported row, or the one label.</summary>
		public int LabelCount => Math.Max(1, ServiceLocator.Instance.CreateTypeFromInterface<IDataService>().CurrentDataTable?.Rows.Count ?? 0);

		/// <summary>The label shown on the design page (of those the imported data makes): the label counter's.</summary>
		public int CurrentLabelIndex => ServiceLocator.Instance.CreateTypeFromInterface<IDataService>().CurrentLabelIndex;

		public bool IsSingleLabel => LabelCount == 1;

		/// <summary>Why the printer cannot print; null when it can.</summary>
		public string PrinterError => _printer == null ? PrintSettingsLoc.NoPrinter : _printer.PrinterCommunication is IPrinterConnected c && !c.Connected ? PrintSettingsLoc.PrinterNotConnected : null;

		public bool IsLabelwriterPrinter => (_printer as DYMO.LabelAPI.Printers.StandInPrinter)?.Kind == "LabelWriter";

		public bool ShowHighSpeedOption => (_printer as DYMO.LabelAPI.Printers.StandInPrinter)?.IsTwinTurbo == false && IsLabelwriterPrinter;

		public EDesktopPrintQuality PrintQuality
		{
			get { return _printQuality; }
			set { _printQuality = value; OnPropertyChanged(); }
		}

		public bool IsMirrored
		{
			get { return _isMirrored; }
			set { _isMirrored = value; OnPropertyChanged(); }
		}

		public bool Collate { get; set; }

		public int NumCopies
		{
			get { return _numCopies; }
			set { _numCopies = value; OnPropertyChanged(); }
		}

		public bool PrintAll
		{
			get { return _printAll; }
			set { _printAll = value; OnPropertyChanged(); }
		}

		public bool PrintCurrent
		{
			get { return _printCurrent; }
			set { _printCurrent = value; OnPropertyChanged(); }
		}

		public bool PrintRange
		{
			get { return _printRange; }
			set { _printRange = value; OnPropertyChanged(); }
		}

		public string PrintRangeText
		{
			get { return _printRangeText; }
			set
			{
				_printRangeText = value ?? "";
				OnPropertyChanged();
				PrintRangeHasErrors = PrintRange && ParseRange(_printRangeText, LabelCount) == null;
			}
		}

		public bool PrintRangeHasErrors
		{
			get { return _printRangeHasErrors; }
			set { _printRangeHasErrors = value; OnPropertyChanged(); }
		}

		/// <summary>The range choice: it starts as all the labels.</summary>
		public ICommand PrintRangeSelectedCommand => _printRangeSelectedCommand ?? (_printRangeSelectedCommand = new DelegateCommand(() =>
		{
			PrintAll = PrintCurrent = false;
			PrintRange = true;
			PrintRangeText = LabelCount == 1 ? "1" : "1-" + LabelCount;
		}));

		public ICommand PrintCommand => _printCommand ?? (_printCommand = new DelegateCommand(Print, () => PrinterError == null && !(PrintRange && PrintRangeHasErrors)));

		public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow(false)));

		/// <summary>The 0-based indexes of the labels to print.</summary>
		public IList<int> LabelsToPrint => PrintCurrent ? new List<int> { CurrentLabelIndex } : PrintRange ? ParseRange(PrintRangeText, LabelCount) : Enumerable.Range(0, LabelCount).ToList();

		/// <summary>A range such as "1-3, 5" of labels 1 to count as 0-based indexes; null if it is not one.</summary>
		public static IList<int> ParseRange(string text, int count)
		{
			var indexes = new List<int>();
			foreach (var part in (text ?? "").Split(',').Select(p => p.Trim()))
			{
				var ends = part.Split('-');
				if (ends.Length > 2 || !int.TryParse(ends[0], out var from) || !int.TryParse(ends[ends.Length - 1], out var to) || from < 1 || to < from || to > count)
					return null;
				for (var i = from; i <= to; i++)
					indexes.Add(i - 1);
			}
			return indexes;
		}

		async void Print()
		{
			UserInteractionService.CloseActiveWindow(true);
			await SendToPrinterViewModel.Print(_printer, LabelService.CurrentLabel, LabelsToPrint, NumCopies, Collate, IsMirrored, PrintQuality);
		}
	}

	/// <summary>
	/// The dialog shown while the labels go to the printer; it closes when they have gone, and tells when the
	/// printer failed.
	/// </summary>
	[Storyboard("SendToPrinter", "SendToPrinter")]
	public class SendToPrinterViewModel : BaseViewModelWithServices
	{
		/// <summary>Prints the labels at the indexes, each with its row of the imported data, each copies times
		/// (collated: the whole set copies times), mirrored or not, at that quality; false when the printer failed.</summary>
		public static async Task<bool> Print(IPrinter printer, ILabel<ILayoutManager> label, IList<int> labelIndexes, int copies, bool collate, bool mirrored, EDesktopPrintQuality quality)
		{
			var vm = new SendToPrinterViewModel();
			var print = printer?.PrinterCommunication as IPrint;
			var shown = vm.UserInteractionService.ShowDialogWindow(vm);
			var labels = labelIndexes.Select(i => ServiceLocator.Instance.CreateTypeFromInterface<IDataService>().LabelForRow(label, i)).ToList();
			var qualityName = DisplayAttributeHelper.GetDisplayName(quality);
			var printed = print != null && await Task.Run(() => collate
				? Enumerable.Range(0, copies).All(c => print.Print(labels, 1, mirrored, qualityName))
				: print.Print(labels, copies, mirrored, qualityName));
			if (!shown.IsCompleted)
				vm.UserInteractionService.CloseActiveWindow(printed);
			if (!printed)
				await vm.UserInteractionService.ShowOKBox(PrintSettingsLoc.PrintSettings, PrintSettingsLoc.PrintFailed, DialogLoc.OK);
			return printed;
		}
	}

	/// <summary>
	/// A label shown large, in a dialog with a close button.
	/// </summary>
	[Storyboard("LabelPreview", "LabelPreview")]
	public class LabelPreviewViewModel : BaseViewModelWithServices
	{
		ICommand _closeCommand;

		public LabelPreviewViewModel(ILabel<ILayoutManager> label)
		{
			Label = label;
		}

		public ILabel<ILayoutManager> Label { get; }

		public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow(false)));
	}
}
