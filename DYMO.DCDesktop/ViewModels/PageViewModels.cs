using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.Application.AllPlatforms.Controls;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Models;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// A page of the main window other than the design page. It completes CompletionSource when it is done: true
	/// where it put a new label in place, cancelled where the user left it.
	/// </summary>
	public abstract class PageViewModel : BaseViewModelWithServices
	{
		ICommand _cancelCommand;

		public TaskCompletionSource<bool> CompletionSource { get; set; }

		public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(() => CompletionSource?.TrySetCanceled()));

		/// <summary>The page is done after putting a new label in place.</summary>
		protected void Done() => CompletionSource?.TrySetResult(true);
	}

	/// <summary>
	/// The new label page: a template, a paper and a printer.
	/// </summary>
	public class CreateNewLabelViewModel : PageViewModel
	{
		ICommand _editLabelCommand;

		public TemplateSelectionViewModel TemplateSelectionVM { get; } = new TemplateSelectionViewModel();

		public PaperRegionViewModel PaperRegionVM { get; } = new PaperRegionViewModel();

		public PrinterRegionViewModel PrintRegionVM { get; } = new PrinterRegionViewModel();

		public ICommand PrinterStatusCommand => PrintRegionVM.PrinterStatusCommand;

		/// <summary>Puts a new label of the chosen paper in place of the current one.</summary>
		public ICommand EditLabelCommand => _editLabelCommand ?? (_editLabelCommand = new DelegateCommand(() =>
		{
			LabelService.CurrentLabel = LabelDesignRegionViewModel.CreateLabel(PaperRegionVM.CurrentLabelInfo);
			LabelService.CurrentLabelPath = null;
			Done();
		}));
	}

	/// <summary>
	/// The templates of the new label page, by label application.
	/// </summary>
	public class TemplateSelectionViewModel : BaseViewModelWithServices
	{
		ICommand _previewLabelCommand, _commitCommand;

		/// <summary>The label applications and their templates: a blank label of the current paper.</summary>
		public TemplateSelectionViewModel()
		{
			var blank = LabelDesignRegionViewModel.CreateLabel(LabelService.CurrentLabel?.LabelInfo ?? PaperCatalog.Default);
			LabelApplications.Add(new LabelApplicationItem(MainWindowLoc.BlankLabelApplication, new List<ILabel<ILayoutManager>> { blank }) { IsEnabled = true });
			SelectedLabelApplication = LabelApplications[0];
		}

		public IEnumerableCollection<LabelApplicationItem> LabelApplications { get; } = new EnumerableCollection<LabelApplicationItem>();

		public LabelApplicationItem SelectedLabelApplication { get; set; }

		public ILabel<ILayoutManager> CurrentTemplate { get; set; }

		public ICommand PreviewLabelCommand => _previewLabelCommand ?? (_previewLabelCommand = new DelegateCommand<ILabel<ILayoutManager>>(PreviewLabel));

		public ICommand CommitCommand => _commitCommand ?? (_commitCommand = new DelegateCommand(Commit));

		void PreviewLabel(ILabel<ILayoutManager> label)
		{
		}

		void Commit()
		{
		}
	}

	/// <summary>
	/// The open page: recent and favourite label files, or one to browse for; and the printer.
	/// </summary>
	public class OpenFileViewModel : PageViewModel
	{
		ICommand _openCommand, _previewLabelCommand;
		MasterItem _selectedCategory;

		public OpenFileViewModel()
		{
			Categories = new List<MasterItem>
			{
				new MasterItem(OpenLabelLoc.Recent, DesktopPreferenceService.RecentlyOpenedLabels),
				new MasterItem(OpenLabelLoc.Favorites, new List<FavoriteLabelWrapper>()),
				new MasterItem(OpenLabelLoc.Browse, null)
			};
			_selectedCategory = Categories[0];
		}

		public PrinterRegionViewModel PrintRegionVM { get; } = new PrinterRegionViewModel();

		public ICommand PrinterStatusCommand => PrintRegionVM.PrinterStatusCommand;

		public IList<MasterItem> Categories { get; }

		public MasterItem SelectedCategory
		{
			get { return _selectedCategory; }
			set { _selectedCategory = value; OnPropertyChanged(); }
		}

		public FavoriteLabelWrapper SelectedLabel { get; set; }

		public ICommand OpenCommand => _openCommand ?? (_openCommand = new DelegateCommand(Open));

		public ICommand PreviewLabelCommand => _previewLabelCommand ?? (_previewLabelCommand = new DelegateCommand<FavoriteLabelWrapper>(PreviewLabel));

		public Task BrowseForLabel() => Task.CompletedTask;

		void Open()
		{
		}

		void PreviewLabel(FavoriteLabelWrapper label)
		{
		}
	}

	/// <summary>
	/// The import page: recent data files, a file to browse for, Google or Outlook contacts.
	/// </summary>
	public class ImportDataViewModel : PageViewModel
	{
		ICommand _importCommand;

		public ImportDataViewModel()
		{
			Items = new List<MasterItem>
			{
				new MasterItem(ImportDataLoc.RecentFiles, DesktopPreferenceService.RecentlyOpenedDataFiles),
				new MasterItem(ImportDataLoc.Browse, null) { Command = new DelegateCommand(Browse) },
				new MasterItem(ImportDataLoc.GoogleContacts, null) { Command = new DelegateCommand<object>(ImportContacts), CommandParameter = EContactProvider.Google },
				new MasterItem(ImportDataLoc.OutlookContacts, null) { Command = new DelegateCommand<object>(ImportContacts), CommandParameter = EContactProvider.Outlook }
			};
		}

		public IList<MasterItem> Items { get; }

		public MasterItem SelectedMasterItem { get; set; }

		public DataFileWrapper SelectedDataWrapper { get; set; }

		public ICommand ImportCommand => _importCommand ?? (_importCommand = new DelegateCommand(Import));

		void Browse()
		{
		}

		void ImportContacts(object provider)
		{
		}

		void Import()
		{
		}
	}

	/// <summary>
	/// The page that shows the imported data.
	/// </summary>
	public class ViewDataViewModel : PageViewModel
	{
		public DataTable DataTable { get; set; }

		public ICommand CloseCommand => CancelCommand;
	}

	/// <summary>
	/// The settings page: its categories, the one shown, save and cancel.
	/// </summary>
	public class SettingsWindowViewModel : PageViewModel
	{
		BasePropertyNotify _selectedViewModel;
		ICommand _printerSettingsCommand, _rulersAndGuidesCommand, _lockLabelCommand, _unitsOfMeasureCommand, _languageCommand, _displayCommand, _restoreCommand, _dataAnalyticsCommand, _saveCommand;

		public SettingsWindowViewModel()
		{
			SettingsCategories = new List<BasePropertyNotify>
			{
				new PrinterSettingsViewModel(), new RulersAndGuidesViewModel(), new LockLabelLayoutViewModel(), new UnitsOfMeasureViewModel(),
				new LanguageViewModel(), new DisplayViewModel(), new RestoreFactorySettingsViewModel(), new DataAnalyticsViewModel()
			};
			_selectedViewModel = SettingsCategories[0];
		}

		public IList<BasePropertyNotify> SettingsCategories { get; }

		public BasePropertyNotify SelectedViewModel
		{
			get { return _selectedViewModel; }
			set { _selectedViewModel = value; OnPropertyChanged(); }
		}

		public ICommand PrinterSettingsCommand => _printerSettingsCommand ?? (_printerSettingsCommand = Select<PrinterSettingsViewModel>());
		public ICommand RulersAndGuidesCommand => _rulersAndGuidesCommand ?? (_rulersAndGuidesCommand = Select<RulersAndGuidesViewModel>());
		public ICommand LockLabelCommand => _lockLabelCommand ?? (_lockLabelCommand = Select<LockLabelLayoutViewModel>());
		public ICommand UnitsOfMeasureCommand => _unitsOfMeasureCommand ?? (_unitsOfMeasureCommand = Select<UnitsOfMeasureViewModel>());
		public ICommand LanguageCommand => _languageCommand ?? (_languageCommand = Select<LanguageViewModel>());
		public ICommand DisplayCommand => _displayCommand ?? (_displayCommand = Select<DisplayViewModel>());
		public ICommand RestoreCommand => _restoreCommand ?? (_restoreCommand = Select<RestoreFactorySettingsViewModel>());
		public ICommand DataAnalyticsCommand => _dataAnalyticsCommand ?? (_dataAnalyticsCommand = Select<DataAnalyticsViewModel>());

		/// <summary>Leaves the settings page.</summary>
		public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new DelegateCommand(() => CompletionSource?.TrySetResult(false)));

		ICommand Select<T>() => new DelegateCommand(() => SelectedViewModel = SettingsCategories.OfType<T>().Cast<BasePropertyNotify>().First());
	}

	public class PrinterSettingsViewModel : BaseViewModelWithServices { }

	public class RulersAndGuidesViewModel : BaseViewModelWithServices { }

	public class LockLabelLayoutViewModel : BaseViewModelWithServices { }

	public class UnitsOfMeasureViewModel : BaseViewModelWithServices { }

	public class LanguageViewModel : BaseViewModelWithServices { }

	public class DisplayViewModel : BaseViewModelWithServices { }

	public class RestoreFactorySettingsViewModel : BaseViewModelWithServices { }

	public class DataAnalyticsViewModel : BaseViewModelWithServices { }
}
