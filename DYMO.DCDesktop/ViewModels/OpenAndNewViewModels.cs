using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.Application.AllPlatforms.Controls;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Models;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// The new label page: a template, a paper and a printer.
	/// </summary>
	public class CreateNewLabelViewModel : PageViewModel
	{
		ICommand _editLabelCommand;

		public CreateNewLabelViewModel()
		{
			TemplateSelectionVM.Committed += (s, e) => EditLabelCommand.Execute(null);
		}

		public TemplateSelectionViewModel TemplateSelectionVM { get; } = new TemplateSelectionViewModel();

		public PaperRegionViewModel PaperRegionVM { get; } = new PaperRegionViewModel();

		public PrinterRegionViewModel PrintRegionVM { get; } = new PrinterRegionViewModel();

		public ICommand PrinterStatusCommand => PrintRegionVM.PrinterStatusCommand;

		/// <summary>The page left without a new label (cancelled) gives back the printer chosen before it was shown.</summary>
		public override TaskCompletionSource<bool> CompletionSource
		{
			get { return base.CompletionSource; }
			set
			{
				base.CompletionSource = value;
				var earlier = PrintRegionVM.CurrentPrinter;
				value?.Task.ContinueWith(t => PrintRegionVM.CurrentPrinter = earlier, TaskContinuationOptions.OnlyOnCanceled | TaskContinuationOptions.ExecuteSynchronously);
			}
		}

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

		/// <summary>Makes the new label, as the page's edit button does.</summary>
		public ICommand CommitCommand => _commitCommand ?? (_commitCommand = new DelegateCommand(() => Committed?.Invoke(this, EventArgs.Empty)));

		internal event EventHandler Committed;

		void PreviewLabel(ILabel<ILayoutManager> label)
		{
			if (label != null)
				UserInteractionService.ShowDialogWindow(new LabelPreviewViewModel(label));
		}
	}

	/// <summary>
	/// The open page: recent and favourite label files, or one to browse for; and the printer.
	/// </summary>
	public class OpenFileViewModel : PageViewModel
	{
		const string LabelFileFilter = "Label files (*.dymo;*.label)|*.dymo;*.label";

		readonly LabelHelper _labelHelper = new LabelHelper();
		readonly List<FavoriteLabelWrapper> _favorites = new List<FavoriteLabelWrapper>();
		ICommand _openCommand, _previewLabelCommand;
		MasterItem _selectedCategory;

		public OpenFileViewModel()
		{
			Categories = new List<MasterItem>
			{
				new MasterItem(OpenLabelLoc.Recent, Watch(DesktopPreferenceService.RecentlyOpenedLabels)),
				new MasterItem(OpenLabelLoc.Favorites, _favorites),
				new MasterItem(OpenLabelLoc.Browse, null)
			};
			_favorites.AddRange(Watch(DesktopPreferenceService.FavoriteLabels));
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

		/// <summary>Opens the label file the user picks; nothing where the user cancels.</summary>
		public async Task BrowseForLabel()
		{
			var path = await ServiceLocator.Instance.CreateTypeFromInterface<IUserInteractionHelper>().BrowseForOpenFile(".dymo", LabelFileFilter);
			if (!string.IsNullOrEmpty(path))
				OpenLabel(path);
		}

		void Open()
		{
			if (SelectedLabel != null)
				OpenLabel(SelectedLabel.Item);
		}

		/// <summary>Makes the file's label the current label and a recent file, then the design page comes back;
		/// a file that can't be read is reported.</summary>
		void OpenLabel(string path)
		{
			var label = _labelHelper.OpenLabel(path);
			if (label == null)
			{
				UserInteractionService.ShowOKBox(DialogLoc.InvalidFileHeader, string.Format(DialogLoc.InvalidFileText, path), DialogLoc.OK);
				return;
			}
			LabelService.CurrentLabel = label;
			LabelService.CurrentLabelPath = path;
			DesktopPreferenceService.AddRecentlyOpenedLabel(path);
			var recentShown = SelectedCategory == Categories[0];
			Categories[0] = new MasterItem(OpenLabelLoc.Recent, Watch(DesktopPreferenceService.RecentlyOpenedLabels));
			if (recentShown)
				SelectedCategory = Categories[0];
			Done();
		}

		/// <summary>The labels, each starred or not as the user stars it.</summary>
		List<FavoriteLabelWrapper> Watch(IEnumerable<FavoriteLabelWrapper> labels)
		{
			var list = labels.ToList();
			foreach (var label in list)
				label.PropertyChanged += OnFavoriteChanged;
			return list;
		}

		/// <summary>A starred label is kept in the preferences and listed under favourites, an unstarred one is
		/// removed; the same file in the other list follows.</summary>
		void OnFavoriteChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var label = (FavoriteLabelWrapper)sender;
			if (e.PropertyName != nameof(FavoriteLabelWrapper.IsFavorite) || DesktopPreferenceService.FavoriteLabels.Any(f => f.Item == label.Item) == label.IsFavorite)
				return;
			DesktopPreferenceService.SetFavoriteLabel(label.Item, label.IsFavorite);
			foreach (var same in ((IEnumerable<FavoriteLabelWrapper>)Categories[0].Items).Where(r => r.Item == label.Item))
				same.IsFavorite = label.IsFavorite;
			_favorites.Clear();
			_favorites.AddRange(Watch(DesktopPreferenceService.FavoriteLabels));
			EventService.GetEvent<FavoriteChangedEvent>().Publish(null, this);
		}

		void PreviewLabel(FavoriteLabelWrapper label)
		{
			var opened = label == null ? null : _labelHelper.OpenLabel(label.Item);
			if (opened != null)
				UserInteractionService.ShowDialogWindow(new LabelPreviewViewModel(opened));
		}
	}
}
