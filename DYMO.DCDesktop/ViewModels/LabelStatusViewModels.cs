using System.Linq;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// The errors of the current label: its barcodes whose data cannot be encoded.
	/// </summary>
	public class LabelErrorViewModel : BaseViewModelWithServices
	{
		int _errorCount;

		public int ErrorCount
		{
			get { return _errorCount; }
			private set { _errorCount = value; OnPropertyChanged(); }
		}

		public void UpdateLabelErrorsFromObjects()
		{
			var objects = LabelService.CurrentLabel?.LayoutManager.LabelObjects ?? Enumerable.Empty<ILabelObject>();
			ErrorCount = objects.OfType<IBarcodeObject>().Count(b => b.BarcodeError != BarcodeError.NO_ERROR);
		}
	}

	/// <summary>
	/// Which of the labels the imported data makes (one per row) the design page shows, and stepping through them.
	/// </summary>
	public class LabelCounterViewModel : BaseViewModelWithServices
	{
		int _labelIndex;
		ICommand _prevLabelCommand, _nextLabelCommand;

		IDataService DataService => ServiceLocator.Instance.CreateTypeFromInterface<IDataService>();

		int LabelCount => System.Math.Max(1, DataService.CurrentDataTable?.Rows.Count ?? 0);

		public LabelCounterViewModel()
		{
			// New data starts again at its first label.
			EventService.GetEvent<DataTableChangedEvent>().Subscribe(_ =>
			{
				_labelIndex = 0;
				OnPropertyChanged(nameof(LabelCountString));
			});
		}

		public string LabelCountString => $"{_labelIndex + 1} / {LabelCount}";

		public ICommand PrevLabelCommand => _prevLabelCommand ?? (_prevLabelCommand = new DelegateCommand(() => Step(-1), () => _labelIndex > 0));

		public ICommand NextLabelCommand => _nextLabelCommand ?? (_nextLabelCommand = new DelegateCommand(() => Step(1), () => _labelIndex < LabelCount - 1));

		void Step(int by)
		{
			_labelIndex = System.Math.Min(System.Math.Max(0, _labelIndex + by), LabelCount - 1);
			DataService.CurrentLabelIndex = _labelIndex;
			OnPropertyChanged(nameof(LabelCountString));
			DYMOCommandManager.Instance.InvalidateRequerySuggested();
		}
	}
}
