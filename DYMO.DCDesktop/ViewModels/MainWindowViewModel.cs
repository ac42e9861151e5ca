using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Commands;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// The main window: its pages (the label design page and the pages the top bar opens), the page shown, the
	/// title of the label being designed, a notification line, and whether that label has unsaved changes.
	/// A page other than the design page is shown until it completes the completion source that DialogRequested
	/// hands out; then the design page comes back.
	/// </summary>
	public class MainWindowViewModel : BaseViewModelWithServices
	{
		const string LabelFileFilter = "Label files (*.dymo)|*.dymo";
		public const string ShopUrlVariable = "DYMO_SHOP_URL";

		protected bool _isDirty;
		BaseViewModel _activeViewModel;
		TaskCompletionSource<bool> _pageDone;
		ILabel<ILayoutManager> _watchedLabel;
		bool _showNotification;
		string _notificationMessage;
		ICommand _newCommand, _openCommand, _saveCommand, _importDataCommand, _viewDataCommand, _buyLabelsCommand, _settingsCommand, _checkForUpdatesCommand, _cancelNotificationCommand;

		public MainWindowViewModel()
		{
			LabelDesignVM = new LabelDesignRegionViewModel();
			CreateNewLabelViewModel = new CreateNewLabelViewModel();
			OpenFileViewModel = new OpenFileViewModel();
			ImportDataViewModel = new ImportDataViewModel();
			ViewDataViewModel = new ViewDataViewModel();
			SettingsWindowViewModel = new SettingsWindowViewModel();
			ActiveViewModel = LabelDesignVM;

			WatchLabel();
			LabelService.CurrentLabelChanged += (s, e) =>
			{
				WatchLabel();
				SetDirty(true);
			};

			var undoService = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>();
			ApplicationCommands.Instance.UndoCommand.Handler = new DelegateCommand(() => undoService.Value.Undo(), () => undoService.Value.CanUndo);
			ApplicationCommands.Instance.RedoCommand.Handler = new DelegateCommand(() => undoService.Value.Redo(), () => undoService.Value.CanRedo);
		}

		/// <summary>Passes out the completion source of a page being shown: the page completes it when it is done.</summary>
		public event EventHandler<TaskCompletionSource<bool>> DialogRequested;

		public LabelDesignRegionViewModel LabelDesignVM { get; }

		public CreateNewLabelViewModel CreateNewLabelViewModel { get; }

		public OpenFileViewModel OpenFileViewModel { get; }

		public ImportDataViewModel ImportDataViewModel { get; }

		public ViewDataViewModel ViewDataViewModel { get; }

		public SettingsWindowViewModel SettingsWindowViewModel { get; }

		/// <summary>The page the main window shows.</summary>
		public BaseViewModel ActiveViewModel
		{
			get { return _activeViewModel; }
			set
			{
				if (_activeViewModel == value)
					return;
				_activeViewModel = value;
				OnPropertyChanged();
			}
		}

		/// <summary>The window title: the label file's name, "Untitled" for a label never saved.</summary>
		public string CurrentLabelTitle => string.IsNullOrEmpty(LabelService.CurrentLabelPath) ? MainWindowLoc.UntitledLabel : Path.GetFileNameWithoutExtension(LabelService.CurrentLabelPath);

		/// <summary>Set when the app is to close once the label is saved.</summary>
		public bool MustCallCloseApp { get; set; }

		/// <summary>A label file that could not be opened, to be reported to the user.</summary>
		internal string InvalidFile { get; set; }

		public bool ShowNotification
		{
			get { return _showNotification; }
			set { _showNotification = value; OnPropertyChanged(); }
		}

		public string NotificationMessage
		{
			get { return _notificationMessage; }
			set { _notificationMessage = value; OnPropertyChanged(); }
		}

		public ICommand NewCommand => _newCommand ?? (_newCommand = new DelegateCommand(() => ShowPage(CreateNewLabelViewModel)));

		public ICommand OpenCommand => _openCommand ?? (_openCommand = new DelegateCommand(() => ShowPage(OpenFileViewModel)));

		public ICommand ImportDataCommand => _importDataCommand ?? (_importDataCommand = new DelegateCommand(() => ShowPage(ImportDataViewModel)));

		public ICommand ViewDataCommand => _viewDataCommand ?? (_viewDataCommand = new DelegateCommand(() => ShowPage(ViewDataViewModel)));

		public ICommand SettingsCommand => _settingsCommand ?? (_settingsCommand = new DelegateCommand<object>(sender => ShowPage(SettingsWindowViewModel)));

		public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new DelegateCommand(Save));

		public ICommand BuyLabelsCommand => _buyLabelsCommand ?? (_buyLabelsCommand = new DelegateCommand(BuyLabels));

		/// <summary>Its parameter tells whether the check runs at the start, quietly.</summary>
		public ICommand CheckForUpdatesCommand => _checkForUpdatesCommand ?? (_checkForUpdatesCommand = new DelegateCommand<bool>(CheckForUpdates));

		public ICommand CancelNotificationCommand => _cancelNotificationCommand ?? (_cancelNotificationCommand = new DelegateCommand(() => ShowNotification = false));

		/// <summary>Reports a label file that could not be opened, once.</summary>
		public void HandleInvalidFile()
		{
			if (InvalidFile == null)
				return;
			var file = InvalidFile;
			InvalidFile = null;
			UserInteractionService.ShowOKBox(DialogLoc.InvalidFileHeader, string.Format(DialogLoc.InvalidFileText, file), DialogLoc.OK);
		}

		/// <summary>Shows the page until it is done (or another page is shown), then the design page again. A page
		/// done with true has put a new label in place: that label has no unsaved changes.</summary>
		async void ShowPage(PageViewModel page)
		{
			var previous = _pageDone;
			var done = _pageDone = new TaskCompletionSource<bool>();
			previous?.TrySetCanceled();
			page.CompletionSource = done;
			DialogRequested?.Invoke(this, done);
			ActiveViewModel = page;
			var newLabel = false;
			try
			{
				newLabel = await done.Task;
			}
			catch (OperationCanceledException)
			{
			}
			if (_pageDone != done)
				return;
			_pageDone = null;
			if (newLabel)
				SetDirty(false);
			ActiveViewModel = LabelDesignVM;
		}

		/// <summary>Saves the label to its file, or to one the user picks; then closes the app if that was asked.</summary>
		async void Save()
		{
			var path = LabelService.CurrentLabelPath;
			if (string.IsNullOrEmpty(path))
				path = await ServiceLocator.Instance.CreateTypeFromInterface<IUserInteractionHelper>().BrowseForSaveFile(".dymo", LabelFileFilter);
			if (string.IsNullOrEmpty(path))
			{
				MustCallCloseApp = false;
				return;
			}
			try
			{
				((DYMOLabel)LabelService.CurrentLabel).Save(path);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				DYMOLog.Error(e);
				MustCallCloseApp = false;
				await UserInteractionService.ShowOKBox(DialogLoc.SaveFailedHeader, string.Format(DialogLoc.SaveFailedText, path), DialogLoc.OK);
				return;
			}
			LabelService.CurrentLabelPath = path;
			DesktopPreferenceService.AddRecentlyOpenedLabel(path);
			SetDirty(false);
			if (MustCallCloseApp)
				CallCloseApp();
		}

		/// <summary>Opens the shop's page, whose address the setting DYMO_SHOP_URL gives (the code names none, so
		/// nothing opens without it).</summary>
		void BuyLabels()
		{
			var url = Environment.GetEnvironmentVariable(ShopUrlVariable);
			if (string.IsNullOrEmpty(url))
				DYMOLog.Info("No shop page: " + ShopUrlVariable + " is not set");
			else
				ServiceLocator.Instance.CreateTypeFromInterface<IProcessHelper>().StartProcess(url);
		}

		async void CheckForUpdates(bool atStart)
		{
			try
			{
				var updates = await UpdateChecker.GetAvailableUpdates();
				if (updates.Count > 0)
					UpdateChecker.OnMainThread(() => UserInteractionService.ShowDialogWindow(new AvailableUpdatesViewModel(updates)));
			}
			catch (Exception e)
			{
				DYMOLog.Info("The update check failed: " + e.Message);
			}
		}

		/// <summary>The last step before the app closes.</summary>
		protected virtual void CallCloseApp()
		{
			MustCallCloseApp = false;
			DYMOLog.Info("The app closes");
		}

		void WatchLabel()
		{
			if (_watchedLabel != null)
				_watchedLabel.LabelChanged -= OnLabelChanged;
			_watchedLabel = LabelService.CurrentLabel;
			if (_watchedLabel != null)
				_watchedLabel.LabelChanged += OnLabelChanged;
		}

		void OnLabelChanged(object sender, EventArgs e) => SetDirty(true);

		void SetDirty(bool dirty)
		{
			_isDirty = dirty;
			OnPropertyChanged(nameof(CurrentLabelTitle));
		}
	}
}
