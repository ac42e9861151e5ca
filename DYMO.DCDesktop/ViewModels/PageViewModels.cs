using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.Application.AllPlatforms.Controls;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Misc;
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

		public virtual TaskCompletionSource<bool> CompletionSource { get; set; }

		public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(() => CompletionSource?.TrySetCanceled()));

		/// <summary>The page is done after putting a new label in place.</summary>
		protected void Done() => CompletionSource?.TrySetResult(true);
	}

	/// <summary>
	/// The settings page: its categories, the one shown, save and cancel. Each showing reads the settings from the
	/// preference service, so the changes of a page left without Save are dropped.
	/// </summary>
	public class SettingsWindowViewModel : PageViewModel
	{
		TaskCompletionSource<bool> _completionSource;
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
			SettingsCategories.OfType<RestoreFactorySettingsViewModel>().First().SettingsRestored += (s, e) => Load();
			Load();
		}

		public override TaskCompletionSource<bool> CompletionSource
		{
			get { return _completionSource; }
			set { _completionSource = value; Load(); }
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

		/// <summary>Writes the settings to the preference service and leaves the settings page.</summary>
		public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new DelegateCommand(() =>
		{
			foreach (var category in SettingsCategories.OfType<SettingsCategoryViewModel>())
				category.Save();
			CompletionSource?.TrySetResult(false);
		}));

		void Load()
		{
			foreach (var category in SettingsCategories.OfType<SettingsCategoryViewModel>())
				category.Load();
		}

		ICommand Select<T>() => new DelegateCommand(() => SelectedViewModel = SettingsCategories.OfType<T>().Cast<BasePropertyNotify>().First());
	}

	/// <summary>
	/// A settings category: it shows the preference service's values and writes its changes there on Save.
	/// </summary>
	public abstract class SettingsCategoryViewModel : BaseViewModelWithServices
	{
		/// <summary>Reads the values from the preference service, dropping any changes.</summary>
		public abstract void Load();

		/// <summary>Writes the values to the preference service.</summary>
		public abstract void Save();

		protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			field = value;
			OnPropertyChanged(propertyName);
		}
	}

	public class PrinterSettingsViewModel : SettingsCategoryViewModel
	{
		int _numCopies;
		bool _mirror, _collate;
		string _printQuality;

		public int NumCopies { get { return _numCopies; } set { Set(ref _numCopies, value); } }

		public bool Mirror { get { return _mirror; } set { Set(ref _mirror, value); } }

		public bool Collate { get { return _collate; } set { Set(ref _collate, value); } }

		/// <summary>The print qualities by their display names.</summary>
		public IList<string> PrintQualities { get; } = Enum.GetValues(typeof(EDesktopPrintQuality)).Cast<Enum>().Select(DisplayAttributeHelper.GetDisplayName).ToList();

		public string PrintQuality { get { return _printQuality; } set { Set(ref _printQuality, value); } }

		public override void Load()
		{
			NumCopies = DesktopPreferenceService.NumCopies;
			Mirror = DesktopPreferenceService.Mirror;
			Collate = DesktopPreferenceService.Collate;
			PrintQuality = DisplayAttributeHelper.GetDisplayName(DesktopPreferenceService.PrintQuality);
		}

		public override void Save()
		{
			DesktopPreferenceService.NumCopies = NumCopies;
			DesktopPreferenceService.Mirror = Mirror;
			DesktopPreferenceService.Collate = Collate;
			DesktopPreferenceService.PrintQuality = Enum.GetValues(typeof(EDesktopPrintQuality)).Cast<EDesktopPrintQuality>().FirstOrDefault(q => DisplayAttributeHelper.GetDisplayName(q) == PrintQuality);
		}
	}

	public class RulersAndGuidesViewModel : SettingsCategoryViewModel
	{
		bool _showRulers, _showGuides;

		public bool ShowRulers { get { return _showRulers; } set { Set(ref _showRulers, value); } }

		public bool ShowGuides { get { return _showGuides; } set { Set(ref _showGuides, value); } }

		public override void Load()
		{
			ShowRulers = DesktopPreferenceService.ShowRulers;
			ShowGuides = DesktopPreferenceService.ShowGuides;
		}

		public override void Save()
		{
			DesktopPreferenceService.ShowRulers = ShowRulers;
			DesktopPreferenceService.ShowGuides = ShowGuides;
		}
	}

	public class LockLabelLayoutViewModel : SettingsCategoryViewModel
	{
		bool _locked;

		public bool Locked
		{
			get { return _locked; }
			set { Set(ref _locked, value); OnPropertyChanged(nameof(LockedMessage)); }
		}

		public string LockedMessage => Locked ? PreferencesLoc.LayoutLocked : PreferencesLoc.LayoutUnlocked;

		public override void Load() => Locked = DesktopPreferenceService.LayoutLocked;

		public override void Save() => DesktopPreferenceService.LayoutLocked = Locked;
	}

	public class UnitsOfMeasureViewModel : SettingsCategoryViewModel
	{
		bool _isMetric;

		public bool IsMetric
		{
			get { return _isMetric; }
			set { Set(ref _isMetric, value); OnPropertyChanged(nameof(IsEnglish)); }
		}

		public bool IsEnglish
		{
			get { return !IsMetric; }
			set { IsMetric = !value; }
		}

		public override void Load() => IsMetric = DesktopPreferenceService.CurrentMeasurementType == EMeasurementType.Metric;

		public override void Save() => DesktopPreferenceService.CurrentMeasurementType = IsMetric ? EMeasurementType.Metric : EMeasurementType.Imperial;
	}

	public class LanguageViewModel : SettingsCategoryViewModel
	{
		CultureInfo _selectedLanguage;
		IList<CultureInfo> _languages;

		public IList<CultureInfo> Languages => _languages ?? (_languages = DesktopPreferenceService.GetLanguages());

		public CultureInfo SelectedLanguage { get { return _selectedLanguage; } set { Set(ref _selectedLanguage, value); } }

		public override void Load() => SelectedLanguage = Languages.FirstOrDefault(c => c.Name == DesktopPreferenceService.Language);

		public override void Save()
		{
			if (SelectedLanguage != null)
				DesktopPreferenceService.Language = SelectedLanguage.Name;
		}
	}

	public class DisplayViewModel : SettingsCategoryViewModel
	{
		float _screenDPI;

		public IList<float> AvailableDPIs { get; } = new List<float> { 72, 96, 110, 120, 144 };

		public float ScreenDPI { get { return _screenDPI; } set { Set(ref _screenDPI, value); } }

		public override void Load()
		{
			ScreenDPI = DesktopPreferenceService.ScreenDPI;
		}

		public override void Save() => DesktopPreferenceService.ScreenDPI = ScreenDPI;
	}

	/// <summary>
	/// Restores the factory settings in the preference service; the other categories then show them.
	/// </summary>
	public class RestoreFactorySettingsViewModel : BaseViewModelWithServices
	{
		ICommand _resetCommand;

		public event EventHandler SettingsRestored;

		public ICommand ResetCommand => _resetCommand ?? (_resetCommand = new DelegateCommand(() =>
		{
			DesktopPreferenceService.RestoreFactorySettings();
			SettingsRestored?.Invoke(this, EventArgs.Empty);
		}));
	}

	/// <summary>
	/// Whether usage data may be collected; the choice is kept in the settings (nothing is sent anywhere).
	/// </summary>
	public class DataAnalyticsViewModel : SettingsCategoryViewModel
	{
		bool _analyticsEnabled;

		public bool AnalyticsEnabled { get { return _analyticsEnabled; } set { Set(ref _analyticsEnabled, value); } }

		public override void Load() => AnalyticsEnabled = DesktopPreferenceService.AnalyticsEnabled;

		public override void Save() => DesktopPreferenceService.AnalyticsEnabled = AnalyticsEnabled;
	}
}
