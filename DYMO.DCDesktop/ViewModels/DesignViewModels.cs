using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Commands;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Printers;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// The label design page: the label being designed (a label of the catalog's default paper until another is
	/// made or opened), its zoom, and the workspace and action bar over it.
	/// </summary>
	public class LabelDesignRegionViewModel : BaseViewModelWithServices
	{
		ICommand _printSettingsCommand;
		float _zoomLevel = 1;
		ILabel<ILayoutManager> _watchedLabel;

		public LabelDesignRegionViewModel()
		{
			// The design page opens on a new label, also where the label service outlives an earlier page.
			LabelService.CurrentLabel = CreateLabel(PaperCatalog.Default);
			LabelService.CurrentLabelChanged += (s, e) =>
			{
				OnPropertyChanged(nameof(CurrentLabel));
				WatchErrors();
			};
			EventService.GetEvent<DataTableChangedEvent>().Subscribe(_ => OnPropertyChanged(nameof(NumLabelText)));
			EditingCommands = new LabelEditingCommands();
			ApplicationCommands.Instance.PrintCommand.Handler = new DelegateCommand(Print);
			WatchErrors();
			// Saved settings take effect at once: the rulers, their units and the display's resolution.
			DesktopPreferenceService.PropertyChanged += (s, e) =>
			{
				OnPropertyChanged(nameof(ShowRulers));
				OnPropertyChanged(nameof(CurrentUnits));
				OnPropertyChanged(nameof(EditorScale));
				OnPropertyChanged(nameof(ShowGuides));
				OnPropertyChanged(nameof(NumLabelText));
			};
		}

		/// <summary>Tells the label errors pane whenever the label or one of its objects changes.</summary>
		void WatchErrors()
		{
			if (_watchedLabel != null)
				_watchedLabel.LabelChanged -= PublishErrors;
			_watchedLabel = LabelService.CurrentLabel;
			if (_watchedLabel != null)
				_watchedLabel.LabelChanged += PublishErrors;
			PublishErrors(this, EventArgs.Empty);
		}

		void PublishErrors(object sender, EventArgs e) => EventService.GetEvent<LabelErrorsForMacChangedEvent>()
			.Publish(CurrentLabel?.LayoutManager.LabelObjects.OfType<IBarcodeObject>().Any(b => b.BarcodeError != BarcodeError.NO_ERROR) == true, this);

		/// <summary>Undo, redo, cut, copy, paste and delete on the label's selected objects.</summary>
		public LabelEditingCommands EditingCommands { get; }

		/// <summary>A new empty label of that paper.</summary>
		public static ILabel<ILayoutManager> CreateLabel(ILabelInfo<IPaperInfo> paper)
		{
			return paper.PaperInfo.IsContinuous ? LabelFactory.CreateContinuousLabel((IContinuousLabelInfo)paper) : LabelFactory.CreateDynamicLabel((IDieCutLabelInfo)paper);
		}

		public ILabel<ILayoutManager> CurrentLabel => LabelService.CurrentLabel;

		public float ZoomLevel
		{
			get { return _zoomLevel; }
			set { _zoomLevel = value; OnPropertyChanged(); OnPropertyChanged(nameof(EditorScale)); }
		}

		/// <summary>The scale the editor and rulers draw at: the zoom, at the display setting's pixels per inch
		/// over the screen's own.</summary>
		public float EditorScale => ZoomLevel * DesktopPreferenceService.ScreenDPI / DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<DYMO.Common.Interfaces.IScreenDPIHelper>().GetScreenDPI();

		public bool ShowRulers => DesktopPreferenceService.ShowRulers;

		/// <summary>Whether a dragged object snaps to the guides and shows them (the rulers and guides setting).</summary>
		public bool ShowGuides => DesktopPreferenceService.ShowGuides;

		/// <summary>How many labels the print button prints: one, or one per imported row, each as often as the printer settings' copies.</summary>
		public string NumLabelText => (new PrintRegionViewModel().LabelsToPrint.Count * DesktopPreferenceService.NumCopies).ToString();

		public EMeasurementType CurrentUnits => DesktopPreferenceService.CurrentMeasurementType;

		public WorkspaceConfigurationViewModel WorkspaceVM { get; } = new WorkspaceConfigurationViewModel();

		public ActionBarViewModel ActionBarViewModel { get; } = new ActionBarViewModel();

		public ICommand PrintSettingsCommand => _printSettingsCommand ?? (_printSettingsCommand = new DelegateCommand(PrintSettings));

		/// <summary>Opens the print settings dialog for the chosen printer.</summary>
		void PrintSettings()
		{
			UserInteractionService.ShowDialogWindow(new PrintRegionViewModel());
		}

		/// <summary>Prints all the labels on the chosen printer with the printer settings' copies, collation, mirror and quality.</summary>
		async void Print()
		{
			var settings = new PrintRegionViewModel();
			if (settings.PrinterError != null)
				await UserInteractionService.ShowOKBox(PrintSettingsLoc.PrintSettings, settings.PrinterError, DialogLoc.OK);
			else
				await SendToPrinterViewModel.Print(DesktopPreferenceService.CurrentPrinter, CurrentLabel, settings.LabelsToPrint, settings.NumCopies, settings.Collate, settings.IsMirrored, settings.PrintQuality);
		}
	}

	/// <summary>
	/// The printer and paper chosen over the design page.
	/// </summary>
	public class WorkspaceConfigurationViewModel : BaseViewModelWithServices
	{
		IRollStatus _rollStatus;

		public WorkspaceConfigurationViewModel()
		{
			// The paper button shows the current label's paper; a paper or orientation chosen there becomes the label's.
			LabelService.CurrentLabelChanged += (s, e) => PaperRegionVM.CurrentLabelInfo = LabelService.CurrentLabel.LabelInfo;
			PaperRegionVM.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == nameof(PaperRegionViewModel.CurrentLabelInfo))
					ChangePaper();
				else if (e.PropertyName == nameof(PaperRegionViewModel.Orientation))
					LabelService.CurrentLabel.Orientation = PaperRegionVM.Orientation;
			};
			WatchRoll(PrinterRegionVM.CurrentPrinter);
			EventService.GetEvent<PrinterChangedEvent>().Subscribe(change => WatchRoll(change.Printer));
		}

		/// <summary>The chosen printer's roll is watched (where it reports its roll).</summary>
		void WatchRoll(IPrinter printer)
		{
			if (_rollStatus != null)
				_rollStatus.RollStatusChanged -= RollStatusChanged;
			_rollStatus = printer?.PrinterCommunication as IRollStatus;
			if (_rollStatus != null)
				_rollStatus.RollStatusChanged += RollStatusChanged;
		}

		/// <summary>Another roll in the chosen printer: its paper becomes the label's and the label detected dialog shows
		/// it; a roll the catalog lacks gets the unknown label dialog.</summary>
		void RollStatusChanged(object sender, EventArgs e)
		{
			var rollStatus = (IRollStatus)sender;
			ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper>().InvokeOnMainThread(() =>
			{
				if (rollStatus.RollValidity == ERollValidity.Unknown)
					UserInteractionService.ShowDialogWindow(new UnknownLabelDetectedViewModel());
				else if (rollStatus.CurrentConsumable != null)
				{
					PaperRegionVM.SwitchToDetectedCommand.Execute(null);
					UserInteractionService.ShowDialogWindow(new LabelDetectedViewModel(rollStatus.CurrentConsumable, (IPrinterCommunication)rollStatus));
				}
			});
		}

		public PrinterRegionViewModel PrinterRegionVM { get; } = new PrinterRegionViewModel();

		public PaperRegionViewModel PaperRegionVM { get; } = new PaperRegionViewModel();

		/// <summary>Puts the label's objects on a new label of the chosen paper, in the label's orientation.</summary>
		void ChangePaper()
		{
			var label = LabelService.CurrentLabel;
			var paper = PaperRegionVM.CurrentLabelInfo;
			if (label.LabelInfo?.Name == paper.Name)
				return;
			var changed = LabelDesignRegionViewModel.CreateLabel(paper);
			changed.Orientation = label.Orientation;
			foreach (var labelObject in label.LayoutManager.LabelObjects.ToList())
			{
				label.LayoutManager.LabelObjects.Remove(labelObject);
				changed.LayoutManager.LabelObjects.Add(labelObject);
			}
			LabelService.CurrentLabel = changed;
		}
	}

	/// <summary>
	/// The printers to choose from and the one chosen.
	/// </summary>
	public class PrinterRegionViewModel : BaseViewModelWithServices
	{
		IPrinter _currentPrinter;
		EnumerableCollection<IPrinter> _printers;
		ICommand _printerStatusCommand, _buttonOpenCloseCommand, _addNetworkPrinterCommand;

		public PrinterRegionViewModel()
		{
			Printers = new EnumerableCollection<IPrinter>(PrinterList.All);
			_currentPrinter = DesktopPreferenceService.CurrentPrinter = Printers.FirstOrDefault();
			// One printer is chosen for all pages: a choice on another page is shown here too.
			EventService.GetEvent<PrinterChangedEvent>().Subscribe(change =>
			{
				if (change.Printer == _currentPrinter)
					return;
				_currentPrinter = change.Printer;
				OnPropertyChanged(nameof(CurrentPrinter));
			});
		}

		public EnumerableCollection<IPrinter> Printers
		{
			get { return _printers; }
			private set { _printers = value; OnPropertyChanged(); }
		}

		public IPrinter CurrentPrinter
		{
			get { return _currentPrinter; }
			set
			{
				if (value == _currentPrinter)
					return;
				_currentPrinter = DesktopPreferenceService.CurrentPrinter = value;
				OnPropertyChanged();
				EventService.GetEvent<PrinterChangedEvent>().Publish(new PrinterChange { Printer = value }, this);
			}
		}

		public ICommand PrinterStatusCommand => _printerStatusCommand ?? (_printerStatusCommand = new DelegateCommand(PrinterStatus));

		/// <summary>Its parameter tells whether the printer list opened or closed.</summary>
		public ICommand ButtonOpenCloseCommand => _buttonOpenCloseCommand ?? (_buttonOpenCloseCommand = new DelegateCommand<bool>(ButtonOpenClose));

		public ICommand AddNetworkPrinterCommand => _addNetworkPrinterCommand ?? (_addNetworkPrinterCommand = new DelegateCommand(AddNetworkPrinter));

		/// <summary>The add network printer dialog; a printer it installed joins the printers.</summary>
		async void AddNetworkPrinter()
		{
			if (await UserInteractionService.ShowDialogWindow(new AddNetworkPrinterViewModel()))
				Printers = new EnumerableCollection<IPrinter>(PrinterList.All);
		}

		void PrinterStatus()
		{
			if (CurrentPrinter != null)
				UserInteractionService.ShowDialogWindow(new PrinterStatusViewModel(CurrentPrinter));
		}

		/// <summary>As the list opens, it lists the printers connected now.</summary>
		void ButtonOpenClose(bool isOpen)
		{
			if (isOpen && !PrinterList.All.SequenceEqual(Printers))
				Printers = new EnumerableCollection<IPrinter>(PrinterList.All);
		}
	}

	/// <summary>
	/// The paper picker: the paper in the chosen printer (detected), the papers chosen lately (recent, kept in the
	/// preferences) and all papers of the catalog, filtered by the search text; and the paper chosen (at first that of
	/// the current label).
	/// </summary>
	public class PaperRegionViewModel : BaseViewModelWithServices
	{
		ILabelInfo<IPaperInfo> _currentLabelInfo, _paperBeforeOpen;
		ELabelOrientation _orientation;
		string _searchCriteria;
		IPrinterCommunication _printerCommunication;
		MultipleLabelInfoWrapper _selectedPaperWrapper;
		ICommand _okCommand, _cancelCommand, _clearCommand, _setLabelCommand, _switchToDetectedCommand;

		public PaperRegionViewModel()
		{
			_currentLabelInfo = LabelService.CurrentLabel?.LabelInfo ?? PaperCatalog.Default;
			_printerCommunication = DesktopPreferenceService.CurrentPrinter?.PrinterCommunication;
			Papers = ListPapers();
			_selectedPaperWrapper = Papers.FirstOrDefault(p => p.ContainsCurrent);
			EventService.GetEvent<PrinterChangedEvent>().Subscribe(change => PrinterCommunication = change.Printer?.PrinterCommunication);
		}

		/// <summary>The papers to choose from, each in its group.</summary>
		public EnumerableCollection<MultipleLabelInfoWrapper> Papers { get; private set; }

		/// <summary>The paper picked in the list: a paper of one design is chosen at once, one of several designs when
		/// its details are confirmed (Ok).</summary>
		public MultipleLabelInfoWrapper SelectedPaperWrapper
		{
			get { return _selectedPaperWrapper; }
			set
			{
				_selectedPaperWrapper = value;
				OnPropertyChanged();
				if (value != null && !value.ContainsMoreThanOneLabelInfo)
					Choose(value.DisplayedLabelInfo);
			}
		}

		/// <summary>The chosen printer's communication, which tells the paper it detects.</summary>
		public IPrinterCommunication PrinterCommunication
		{
			get { return _printerCommunication; }
			set
			{
				_printerCommunication = value;
				RefreshPapers();
				OnPropertyChanged();
			}
		}

		/// <summary>Whether the picker shows the chosen paper's details.</summary>
		public bool ViewDetails { get; set; }

		public ICommand SwitchToDetectedCommand => _switchToDetectedCommand ?? (_switchToDetectedCommand = new DelegateCommand(SwitchToDetected));

		public ILabelInfo<IPaperInfo> CurrentLabelInfo
		{
			get { return _currentLabelInfo; }
			set
			{
				if (value == null || value == _currentLabelInfo)
					return;
				_currentLabelInfo = value;
				RefreshPapers();
				OnPropertyChanged();
			}
		}

		/// <summary>The orientation confirmed with the paper's details (Ok).</summary>
		public ELabelOrientation Orientation
		{
			get { return _orientation; }
			private set { _orientation = value; OnPropertyChanged(); }
		}

		public string SearchCriteria
		{
			get { return _searchCriteria; }
			set
			{
				_searchCriteria = value;
				OnPropertyChanged();
				RefreshPapers();
			}
		}

		public ICommand OkCommand => _okCommand ?? (_okCommand = new DelegateCommand(Ok));

		public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(Cancel));

		/// <summary>Runs as the picker opens: no search, and the paper then chosen is the one Cancel keeps.</summary>
		public ICommand ClearCommand => _clearCommand ?? (_clearCommand = new DelegateCommand(() =>
		{
			_paperBeforeOpen = CurrentLabelInfo;
			SearchCriteria = string.Empty;
		}));

		public ICommand SetLabelCommand => _setLabelCommand ?? (_setLabelCommand = new DelegateCommand(SetLabel));

		EnumerableCollection<MultipleLabelInfoWrapper> ListPapers()
		{
			var detected = (PrinterCommunication as IRollStatus)?.CurrentConsumable;
			var groups = (detected == null ? new ILabelInfo<IPaperInfo>[0] : new[] { detected }).Select(p => (Paper: p, Group: ELabelGroupType.Detected))
				.Concat(DesktopPreferenceService.RecentPapers.Select(PaperCatalog.Find).Where(p => p != null).Select(p => (Paper: p, Group: ELabelGroupType.RecentlyUsed)))
				.Concat(PaperCatalog.All.Select(p => (Paper: p, Group: ELabelGroupType.AllLabels)));
			var landscape = LabelService.CurrentLabel?.Orientation != ELabelOrientation.Portrait;
			return new EnumerableCollection<MultipleLabelInfoWrapper>(groups.Where(g => Matches(g.Paper))
				.Select(g => new MultipleLabelInfoWrapper(new[] { g.Paper }, g.Paper.Name == CurrentLabelInfo.Name, g.Group) { IsLandscape = landscape }));
		}

		/// <summary>True where the search text is empty or in one of the paper's names.</summary>
		bool Matches(ILabelInfo<IPaperInfo> paper) => string.IsNullOrEmpty(SearchCriteria)
			|| new[] { paper.Name, paper.LongName, paper.SKU, paper.DisplayName }.Any(n => n != null && n.IndexOf(SearchCriteria, StringComparison.OrdinalIgnoreCase) >= 0);

		void RefreshPapers()
		{
			Papers = ListPapers();
			OnPropertyChanged(nameof(Papers));
		}

		/// <summary>The paper becomes the chosen one and the newest of the recent papers.</summary>
		void Choose(ILabelInfo<IPaperInfo> paper)
		{
			DesktopPreferenceService.AddRecentPaper(paper.Name);
			CurrentLabelInfo = paper;
		}

		/// <summary>The paper picked, in the design and orientation chosen in its details.</summary>
		void Ok()
		{
			if (SelectedPaperWrapper == null)
				return;
			Orientation = SelectedPaperWrapper.IsLandscape ? ELabelOrientation.Landscape : ELabelOrientation.Portrait;
			Choose(SelectedPaperWrapper.DisplayedLabelInfo);
		}

		/// <summary>The paper chosen before the picker opened stays.</summary>
		void Cancel()
		{
			if (_paperBeforeOpen != null)
				CurrentLabelInfo = _paperBeforeOpen;
			_selectedPaperWrapper = Papers.FirstOrDefault(p => p.ContainsCurrent);
			OnPropertyChanged(nameof(SelectedPaperWrapper));
		}

		/// <summary>The paper picked becomes the chosen one.</summary>
		void SetLabel()
		{
			if (SelectedPaperWrapper != null)
				Choose(SelectedPaperWrapper.DisplayedLabelInfo);
		}

		/// <summary>The paper in the chosen printer becomes the chosen one.</summary>
		void SwitchToDetected()
		{
			var detected = (PrinterCommunication as IRollStatus)?.CurrentConsumable;
			if (detected != null)
				Choose(detected);
		}
	}

	/// <summary>
	/// A kind of label object the add button offers.
	/// </summary>
	public interface ILabelObjectCapabilities
	{
		Type LabelObjectType { get; }

		string DisplayName { get; }

		ILabelObject DefaultLabelObject { get; }
	}

	/// <summary>
	/// The action bar over the label: the object kinds to add, and whether aligning and arranging can run.
	/// </summary>
	public class ActionBarViewModel : BaseViewModelWithServices
	{
		bool _canAlignObjects, _canAlignToLabel, _canArrange, _layoutLocked;

		/// <summary>Gives the align and arrange commands their work on the current label's selected objects; they
		/// can run as the selection allows.</summary>
		public ActionBarViewModel()
		{
			var commands = ApplicationCommands.Instance;
			// Where each alignment puts an object's rectangle within the bounds (the label's, or those around the objects).
			DYMOPoint Left(DYMORect bounds, DYMORect rect) => new DYMOPoint(bounds.Left, rect.Top);
			DYMOPoint Center(DYMORect bounds, DYMORect rect) => new DYMOPoint(bounds.Left + (bounds.Size.Width - rect.Size.Width) / 2, rect.Top);
			DYMOPoint Right(DYMORect bounds, DYMORect rect) => new DYMOPoint(bounds.Right - rect.Size.Width, rect.Top);
			DYMOPoint Top(DYMORect bounds, DYMORect rect) => new DYMOPoint(rect.Left, bounds.Top);
			DYMOPoint Middle(DYMORect bounds, DYMORect rect) => new DYMOPoint(rect.Left, bounds.Top + (bounds.Size.Height - rect.Size.Height) / 2);
			DYMOPoint Bottom(DYMORect bounds, DYMORect rect) => new DYMOPoint(rect.Left, bounds.Bottom - rect.Size.Height);
			commands.AlignLabelLeftCommand.Handler = AlignToLabel(Left);
			commands.AlignLabelCenterCommand.Handler = AlignToLabel(Center);
			commands.AlignLabelRightCommand.Handler = AlignToLabel(Right);
			commands.AlignLabelTopCommand.Handler = AlignToLabel(Top);
			commands.AlignLabelMiddleCommand.Handler = AlignToLabel(Middle);
			commands.AlignLabelBottomCommand.Handler = AlignToLabel(Bottom);
			commands.AlignObjectsLeftCommand.Handler = AlignObjects(Left);
			commands.AlignObjectsCenterCommand.Handler = AlignObjects(Center);
			commands.AlignObjectsRightCommand.Handler = AlignObjects(Right);
			commands.AlignObjectsTopCommand.Handler = AlignObjects(Top);
			commands.AlignObjectsMiddleCommand.Handler = AlignObjects(Middle);
			commands.AlignObjectsBottomCommand.Handler = AlignObjects(Bottom);
			commands.BringForwardCommand.Handler = Arrange(BringForward);
			commands.BringToFrontCommand.Handler = Arrange(objects => objects.OrderBy(o => LabelService.SelectedObjects.Contains(o)).ToList());
			commands.SendBackwardCommand.Handler = Arrange(objects => Enumerable.Reverse(BringForward(Enumerable.Reverse(objects).ToList())).ToList());
			commands.SendToBackCommand.Handler = Arrange(objects => objects.OrderBy(o => !LabelService.SelectedObjects.Contains(o)).ToList());
			LabelService.SelectionChanged += (s, e) => UpdateCanAlignAndArrange();
			// The lock label layout setting locks and unlocks the layout as it is saved.
			_layoutLocked = DesktopPreferenceService.LayoutLocked;
			DesktopPreferenceService.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == null || e.PropertyName == nameof(LayoutLocked))
					LayoutLocked = DesktopPreferenceService.LayoutLocked;
			};
		}

		/// <summary>Aligning needs a label whose objects can be placed freely (not tape); to the label, one selected
		/// object; to each other, two; arranging, one selected of two or more on the label; neither while the layout is locked.</summary>
		void UpdateCanAlignAndArrange()
		{
			var label = LabelService.CurrentLabel;
			int selected = label == null || LayoutLocked ? 0 : LabelService.SelectedObjects.Count(o => label.LayoutManager.LabelObjects.Contains(o));
			bool placeable = label?.LayoutManager is IDynamicLayoutManager;
			CanAlignToLabel = placeable && selected >= 1;
			CanAlignObjects = placeable && selected >= 2;
			CanArrange = selected >= 1 && label.LayoutManager.LabelObjects.Count >= 2;
			DYMO.CrossPlatform.Common.Helpers.DYMOCommandManager.Instance.InvalidateRequerySuggested();
		}

		/// <summary>Moves each selected object to where place puts it within the label's printable area; one undo step.</summary>
		ICommand AlignToLabel(Func<DYMORect, DYMORect, DYMOPoint> place) => new DelegateCommand(
			() => MoveSelected(rect => place(LabelService.CurrentLabel.LayoutBounds, rect)), () => CanAlignToLabel);

		/// <summary>Moves each selected object to where place puts it within the rectangle around them all; one undo step.</summary>
		ICommand AlignObjects(Func<DYMORect, DYMORect, DYMOPoint> place) => new DelegateCommand(() =>
		{
			var rects = LabelService.SelectedObjects.Select(o => o.Layout.Rect).ToList();
			float left = rects.Min(r => r.Left), top = rects.Min(r => r.Top);
			var around = new DYMORect(left, top, rects.Max(r => r.Right) - left, rects.Max(r => r.Bottom) - top);
			MoveSelected(rect => place(around, rect));
		}, () => CanAlignObjects);

		void MoveSelected(Func<DYMORect, DYMOPoint> newLocation)
		{
			var layoutManager = (IDynamicLayoutManager)LabelService.CurrentLabel.LayoutManager;
			var transaction = DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<DYMO.CrossPlatform.Services.Interfaces.IUndoService>().CreateTransaction(true);
			foreach (var labelObject in LabelService.SelectedObjects)
				layoutManager.Move(labelObject, newLocation(labelObject.Layout.Rect));
			transaction.Commit();
		}

		/// <summary>Puts the label's objects in the order that reorder gives (the label draws and saves them in that
		/// order, the last on top); one undo step.</summary>
		ICommand Arrange(Func<List<ILabelObject>, List<ILabelObject>> reorder) => new DelegateCommand(() =>
		{
			var objects = LabelService.CurrentLabel.LayoutManager.LabelObjects;
			var selection = LabelService.SelectedObjects;
			var ordered = reorder(objects.ToList());
			var transaction = DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<DYMO.CrossPlatform.Services.Interfaces.IUndoService>().CreateTransaction(true);
			for (int i = 0; i < ordered.Count; i++)
				if (objects[i] != ordered[i])
				{
					objects.Remove(ordered[i]);
					objects.Insert(i, ordered[i]);
				}
			transaction.Commit();
			LabelService.SelectedObjects = selection;
		}, () => CanArrange);

		/// <summary>Each selected object one step up, over the unselected object above it.</summary>
		List<ILabelObject> BringForward(List<ILabelObject> objects)
		{
			for (int i = objects.Count - 2; i >= 0; i--)
				if (LabelService.SelectedObjects.Contains(objects[i]) && !LabelService.SelectedObjects.Contains(objects[i + 1]))
					(objects[i], objects[i + 1]) = (objects[i + 1], objects[i]);
			return objects;
		}

		public IEnumerable<ILabelObjectCapabilities> LabelObjects { get; } = LabelObjectCapabilities.All;

		/// <summary>The kind chosen from the add button: an object of it, with its default settings, is added to the
		/// label (one undo step) and selected.</summary>
		public ILabelObjectCapabilities SelectedLabelObject
		{
			get { return null; }
			set
			{
				if (value == null || LayoutLocked)
					return;
				var label = LabelService.CurrentLabel;
				var transaction = DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<DYMO.CrossPlatform.Services.Interfaces.IUndoService>().CreateTransaction(true);
				var created = LabelObjectCapabilities.CreateObject(value, label);
				label.LayoutManager.LabelObjects.Add(created);
				transaction.Commit();
				LabelService.SelectedObjects = new List<ILabelObject> { created };
			}
		}

		/// <summary>While locked, objects are neither added, moved, resized, aligned nor arranged; the lock button
		/// and the lock label layout setting are the same setting.</summary>
		public bool LayoutLocked
		{
			get { return _layoutLocked; }
			set
			{
				if (_layoutLocked == value)
					return;
				_layoutLocked = value;
				DesktopPreferenceService.LayoutLocked = value;
				OnPropertyChanged();
				UpdateCanAlignAndArrange();
			}
		}

		public bool CanAlignObjects
		{
			get { return _canAlignObjects; }
			set { _canAlignObjects = value; OnPropertyChanged(); }
		}

		public bool CanAlignToLabel
		{
			get { return _canAlignToLabel; }
			set { _canAlignToLabel = value; OnPropertyChanged(); }
		}

		public bool CanArrange
		{
			get { return _canArrange; }
			set { _canArrange = value; OnPropertyChanged(); }
		}
	}

	/// <summary>
	/// The zoom bar: the zoom levels offered and the current one.
	/// </summary>
	public class ZoomBarViewModel : BaseViewModelWithServices
	{
		double _currentZoom = 1;
		ICommand _zoomInCommand, _zoomOutCommand, _zoomToFitCommand;

		/// <summary>The design page whose ZoomLevel this zoom bar sets.</summary>
		public LabelDesignRegionViewModel DesignRegion { get; set; }

		public List<double> ZoomValues { get; } = new List<double> { 0.25, 0.5, 0.75, 1, 1.5, 2, 3, 4 };

		/// <summary>Kept within the smallest and largest zoom levels.</summary>
		public double CurrentZoom
		{
			get { return _currentZoom; }
			set
			{
				_currentZoom = Math.Max(ZoomValues[0], Math.Min(ZoomValues[ZoomValues.Count - 1], value));
				if (DesignRegion != null)
					DesignRegion.ZoomLevel = (float)_currentZoom;
				OnPropertyChanged();
			}
		}

		/// <summary>By how much the current zoom is multiplied so that the label fills the editor's view.</summary>
		public Func<double> ZoomToFitDelta { get; set; }

		public ICommand ZoomInCommand => _zoomInCommand ?? (_zoomInCommand = new DelegateCommand(ZoomIn));

		public ICommand ZoomOutCommand => _zoomOutCommand ?? (_zoomOutCommand = new DelegateCommand(ZoomOut));

		public ICommand ZoomToFitCommand => _zoomToFitCommand ?? (_zoomToFitCommand = new DelegateCommand(ZoomToFit));

		/// <summary>The next larger zoom level.</summary>
		void ZoomIn()
		{
			CurrentZoom = ZoomValues.FirstOrDefault(z => z > CurrentZoom + 0.001, ZoomValues[ZoomValues.Count - 1]);
		}

		/// <summary>The next smaller zoom level.</summary>
		void ZoomOut()
		{
			CurrentZoom = ZoomValues.LastOrDefault(z => z < CurrentZoom - 0.001, ZoomValues[0]);
		}

		void ZoomToFit()
		{
			if (ZoomToFitDelta != null)
				CurrentZoom *= ZoomToFitDelta();
		}
	}
}
