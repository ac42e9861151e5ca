using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>An update the update service offers: its name, product, message and the file to download.</summary>
	public class UpdateItem
	{
		public string UpdateName { get; set; }

		public string ProductName { get; set; }

		public string Message { get; set; }

		public string DownloadUrl { get; set; }
	}

	/// <summary>
	/// Asks the update service, whose address the setting DYMO_UPDATE_CHECK_URL gives (the code names none, so
	/// there is no check without it), for the available updates: a JSON list of UpdateItem.
	/// </summary>
	public static class UpdateChecker
	{
		public const string UrlVariable = "DYMO_UPDATE_CHECK_URL";

		public static async Task<List<UpdateItem>> GetAvailableUpdates()
		{
			var url = Environment.GetEnvironmentVariable(UrlVariable);
			if (string.IsNullOrEmpty(url))
				return new List<UpdateItem>();
			using (var client = new HttpClient())
				return JsonSerializer.Deserialize<List<UpdateItem>>(await client.GetStringAsync(url), new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? new List<UpdateItem>();
		}

		/// <summary>Shows what a view model's command asked for on the main thread.</summary>
		public static void OnMainThread(Action action) => ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper>().InvokeOnMainThread(action);
	}

	/// <summary>The available updates dialog: learn more about the first, remind later, or update all.</summary>
	[Storyboard("Updates", "AvailableUpdates")]
	public class AvailableUpdatesViewModel : BaseViewModelWithServices
	{
		ICommand _learnMoreCommand, _remindMeLaterCommand, _updateAllCommand;

		public AvailableUpdatesViewModel(List<UpdateItem> availableUpdates)
		{
			AvailableUpdates = availableUpdates;
		}

		public List<UpdateItem> AvailableUpdates { get; }

		public ICommand LearnMoreCommand => _learnMoreCommand ?? (_learnMoreCommand = new DelegateCommand<UpdateItem>(item =>
		{
			UserInteractionService.CloseActiveWindow();
			UpdateChecker.OnMainThread(() => UserInteractionService.ShowDialogWindow(new UpdateDetailsViewModel(item)));
		}));

		public ICommand RemindMeLaterCommand => _remindMeLaterCommand ?? (_remindMeLaterCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow()));

		public ICommand UpdateAllCommand => _updateAllCommand ?? (_updateAllCommand = new DelegateCommand(() =>
		{
			UserInteractionService.CloseActiveWindow();
			UpdateChecker.OnMainThread(() => UserInteractionService.ShowDialogWindow(new DownloadUpdateViewModel(AvailableUpdates)));
		}));
	}

	/// <summary>The details of one update: remind later, or download and install it.</summary>
	[Storyboard("Updates", "UpdateDetails")]
	public class UpdateDetailsViewModel : BaseViewModelWithServices
	{
		ICommand _remindMeLaterCommand, _installCommand;

		public UpdateDetailsViewModel(UpdateItem updateItem)
		{
			UpdateItem = updateItem;
		}

		public UpdateItem UpdateItem { get; }

		public ICommand RemindMeLaterCommand => _remindMeLaterCommand ?? (_remindMeLaterCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow()));

		public ICommand InstallCommand => _installCommand ?? (_installCommand = new DelegateCommand(() =>
		{
			UserInteractionService.CloseActiveWindow();
			UpdateChecker.OnMainThread(() => UserInteractionService.ShowDialogWindow(new DownloadUpdateViewModel(new List<UpdateItem> { UpdateItem })));
		}));
	}

	/// <summary>
	/// Downloads the updates' files, one after the other, into the user's Downloads folder with their progress in
	/// percent; then opens each file (its installer) and closes the dialog.
	/// </summary>
	[Storyboard("Updates", "DownloadUpdate")]
	public class DownloadUpdateViewModel : BaseViewModelWithServices
	{
		int _downloadProgress;

		public DownloadUpdateViewModel(List<UpdateItem> updates)
		{
			Download(updates);
		}

		public int DownloadProgress
		{
			get => _downloadProgress;
			set { _downloadProgress = value; OnPropertyChanged(); }
		}

		async void Download(List<UpdateItem> updates)
		{
			// The dialog is shown first, so that the dialog that the download's end closes is this one.
			await Task.Yield();
			var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
			Directory.CreateDirectory(folder);
			var downloader = ServiceLocator.Instance.CreateTypeFromInterface<IFileDownloader>();
			var files = new List<string>();
			try
			{
				foreach (var update in updates)
				{
					var file = Path.Combine(folder, Path.GetFileName(new Uri(update.DownloadUrl).LocalPath));
					await downloader.DownloadFile(update.DownloadUrl, file, p => DownloadProgress = p);
					files.Add(file);
				}
			}
			catch (Exception e)
			{
				DYMOLog.Error(e);
				UpdateChecker.OnMainThread(() => UserInteractionService.CloseActiveWindow(false));
				return;
			}
			UpdateChecker.OnMainThread(() =>
			{
				UserInteractionService.CloseActiveWindow(true);
				foreach (var file in files)
					ServiceLocator.Instance.CreateTypeFromInterface<IProcessHelper>().StartProcess(file);
			});
		}
	}
}
