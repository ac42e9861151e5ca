/*
 * Runs the import-data dialog, where four list buttons choose a source (recent files, browse,
 * Google contacts, Outlook contacts) by index into ViewModel.Items. The SelectedImportItem setter
 * routes every choice through HandleCategoryChanged, which turns one button on and passes the item
 * to the view model. It then either fills the recent files collection view or runs the item's
 * command. A picked or double-clicked recent file becomes ViewModel.SelectedDataWrapper and is
 * imported through ImportCommand. The task handed over with each dialog request is canceled by the
 * done button.
 */
using AppKit;
using CoreGraphics;
using DYMO.Application.AllPlatforms.Controls;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.Mac.Layouts;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DYMO.DCDesktop.Mac.ViewControllers.ImportDataViewControllers
{
	[Register("ImportDataViewController")]
	public class ImportDataViewController : BaseVMNoNewViewController<ImportDataViewModel>
	{
		#region Members

		/// <summary>
		/// Position in ViewModel.Items of the current source, 0 to 3, set in HandleCategoryChanged.
		/// </summary>
		int _lastIndex;
		MasterItem _selectedImportItem;
		#endregion

		#region Properties

		/// <summary>
		/// Every assignment, even of the same item, reruns HandleCategoryChanged, so it updates the
		/// buttons and may execute a command again.
		/// </summary>
		public MasterItem SelectedImportItem
		{
			get { return _selectedImportItem; }
			set
			{
				_selectedImportItem = value;
				HandleCategoryChanged();
			}
		}
		/// <summary>
		/// Supplied by each MainWindowDialogRequested event; DoneButtonClicked cancels it.
		/// </summary>
		protected TaskCompletionSource<bool> TaskCompletionSource { get; set; }
		#endregion

		#region Constructors

		public ImportDataViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ImportDataViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public ImportDataViewController() : base("ImportDataView", NSBundle.MainBundle)
		{
			Initialize();
		}

		/// <summary>
		/// Subscriptions are made in every constructor, so they are in place before the view loads.
		/// </summary>
		void Initialize()
		{
			_lastIndex = 0;
			EventService.GetEvent<MainWindowDialogRequested>().Subscribe(OnDialogRequested);
			EventService.GetEvent<RecentDataFileDoubleClickedEvent>().Subscribe(OnRecentFileDoubleClicked);
		}
		#endregion

		void OnDialogRequested(TaskCompletionSource<bool> obj)
		{
			// Keeps the task for the dialog being shown. Selecting is skipped until the view has
			// loaded, because HandleCategoryChanged writes to outlets; ViewDidLoad makes the first
			// selection then.
			TaskCompletionSource = obj;
			// A page shown again starts at its recent files, as they are now.
			if (ViewLoaded)
				SelectedImportItem = ViewModel.Items[0];
		}

		#region Bindings

		protected override void InitializeBindings()
		{
			// With no item selected yet, this call only turns the four list buttons off.
			this.HandleCategoryChanged();
			// The cast expects the collection view's layout to be a CollectionViewLeftFlowLayout.
			// Items are 950 by 40 points with 5 points between them and no section insets.
			CollectionViewLeftFlowLayout _layout = _recentFilesCollectionView.CollectionViewLayout as CollectionViewLeftFlowLayout;
			_layout.SectionInset = new NSEdgeInsets();
			_layout.ItemSize = new CGSize(950, 40);
			_layout.MinimumInteritemSpacing = 5;

			// Selection changes in the recent files list update SelectedDataWrapper. List items
			// come from the RecentDataFileCollectionViewItem nib under the identifier
			// recentFileItem.
			CollectionViewChangedDelegate collDelegate = new CollectionViewChangedDelegate();
			collDelegate.SelectionChanged += CollDelegate_SelectionChanged;

			_recentFilesCollectionView.Delegate = collDelegate;
			_recentFilesCollectionView.RegisterNib(new NSNib("RecentDataFileCollectionViewItem", NSBundle.MainBundle), "recentFileItem");
		}
		#endregion

		#region Overrides

		protected override void SetControlProperties()
		{
			SetStrings();
			SetStyles();
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			// Item 0 is the recent files source, so the dialog opens on it and fills the list.
			SelectedImportItem = ViewModel.Items[0];
			_recentFilesButton.State = NSCellStateValue.On;
		}
		#endregion

		#region Methods

		void SetStyles()
		{
			_bottomBox.BorderColor = UIColors.BorderBrush;
			_cancelButton.Style = DYMOButton.EDYMOButtonStyle.Secondary;
			_recentFilesButton.State = NSCellStateValue.On;
			_emptyListTextField.SetStyle(NSTextFieldExtension.EStyles.BodyDisable);
		}

		void SetStrings()
		{
			_cancelButton.Text = ImportDataLoc.Cancel;
			_importButton.Text = ImportDataLoc.Import;
			_recentFilesButton.Title = ImportDataLoc.RecentFiles;
			_browseFileButton.Title = ImportDataLoc.Browse;
			_googleContactsButton.Title = ImportDataLoc.GoogleContacts;
			_outlookContactsButton.Title = ImportDataLoc.OutlookContacts;
			_emptyListTextField.StringValue = ImportDataLoc.NoRecent;
		}

		 /// <summary>
		 /// Matches the item by Name against the localized category titles, so Items must carry
		 /// those same strings. Recent files fills the list, Browse runs its command with null, and
		 /// the two contact sources pass their CommandParameter. An item that matches none only
		 /// clears the buttons and sets the view model's item.
		 /// </summary>
		 void HandleCategoryChanged()
		{
            this._recentFilesButton.State = NSCellStateValue.Off;
            this._browseFileButton.State = NSCellStateValue.Off;
            this._googleContactsButton.State = NSCellStateValue.Off;
            this._outlookContactsButton.State = NSCellStateValue.Off;

            if (SelectedImportItem != null)
			{
				ViewModel.SelectedMasterItem = SelectedImportItem;
                if (SelectedImportItem.Name == ImportDataLoc.RecentFiles)
				{
                    _recentFilesButton.State = NSCellStateValue.On;
                    _emptyListTextField.StringValue = ImportDataLoc.NoRecent;
					_lastIndex = 0;
					UpdateDataSource();
				}
                else if (SelectedImportItem.Name == ImportDataLoc.Browse)
				{
					_browseFileButton.State = NSCellStateValue.On;
					_lastIndex = 1;
					ViewModel.SelectedMasterItem.Command.Execute(null);
				}
                else if (SelectedImportItem.Name == ImportDataLoc.GoogleContacts)
				{
					_googleContactsButton.State = NSCellStateValue.On;
					_lastIndex = 2;
					ViewModel.SelectedMasterItem.Command.Execute(ViewModel.SelectedMasterItem.CommandParameter);
				}
				else if (SelectedImportItem.Name == ImportDataLoc.OutlookContacts)
				{
					_outlookContactsButton.State = NSCellStateValue.On;
					_lastIndex = 3;
					ViewModel.SelectedMasterItem.Command.Execute(ViewModel.SelectedMasterItem.CommandParameter);
				}	
			}
		}

		/// <summary>
		/// Builds a new data source from the recently opened data files each time the recent
		/// category is chosen. It hides the scroll view when the list is empty and keeps that in
		/// step through NumberOfItemsChanged. It then reads any current selection into the view
		/// model.
		/// </summary>
		void UpdateDataSource()
		{
			RecentlyOpenedDataFilesViewDataSource source = new RecentlyOpenedDataFilesViewDataSource
			{
				Items = ViewModel.DesktopPreferenceService.RecentlyOpenedDataFiles
			};
			source.NumberOfItemsChanged += Source_NumberOfItemsChanged;
			_recentFilesCollectionView.DataSource = source;

			_recentFilesScrollView.Hidden = source.Items.Count() == 0;
			CollDelegate_SelectionChanged(this, null);
		}

		void Source_NumberOfItemsChanged(object sender, nint count)
		{
			_recentFilesScrollView.Hidden = count == 0;
		}

		/// <summary>
		/// Uses only the first selected index path and looks up the item at path.Item. With nothing
		/// selected, SelectedDataWrapper keeps its value.
		/// </summary>
		void CollDelegate_SelectionChanged(object sender, EventArgs args)
		{
			var indexes = _recentFilesCollectionView.SelectionIndexPaths;

			if (indexes.Count > 0)
			{
				var path = indexes.First() as NSIndexPath;
				RecentDataFileCollectionViewItem item = _recentFilesCollectionView.ItemAtIndex(path.Item) as RecentDataFileCollectionViewItem;
				ViewModel.SelectedDataWrapper = item.DataFileWrapper;
			}
		}

		/// <summary>
		/// A double-click imports the file at once, without the Import button.
		/// </summary>
		void OnRecentFileDoubleClicked(DataFileWrapper wrapper)
		{
			ViewModel.SelectedDataWrapper = wrapper;
			ViewModel.ImportCommand.Execute(null);
		}
		#endregion

		#region Outlets

		[Outlet]
		NSBox _bottomBox { get; set; }
		[Outlet]
		DYMOListButton _browseFileButton { get; set; }
		[Outlet]
		DYMOButton _cancelButton { get; set; }
		[Outlet]
		NSTextField _emptyListTextField { get; set; }
		[Outlet]
		DYMOListButton _googleContactsButton { get; set; }
		[Outlet]
		DYMOButton _importButton { get; set; }
		[Outlet]
		DYMOListButton _outlookContactsButton { get; set; }
		[Outlet]
		DYMOListButton _recentFilesButton { get; set; }
		[Outlet]
		NSCollectionView _recentFilesCollectionView { get; set; }
		[Outlet]
		NSScrollView _recentFilesScrollView { get; set; }

		#region Actions

		/// <summary>
		/// Ends the dialog by canceling the task from OnDialogRequested, so a dialog request must
		/// come first.
		/// </summary>
		[Action("DoneButtonClicked:")]
		void DoneButtonClicked(NSObject sender)
		{
			TaskCompletionSource.SetCanceled();
		}

		/// <summary>
		/// Import acts only in the recent files category with a file chosen; otherwise the click
		/// does nothing.
		/// </summary>
		[Action("ImportButtonClicked:")]
		void ImportButtonClicked(NSObject sender)
		{
            if (SelectedImportItem.Name == ImportDataLoc.RecentFiles && ViewModel.SelectedDataWrapper != null)
            {
                ViewModel.ImportCommand.Execute(null);
            }
		}

		/// <summary>
		/// Maps each list button to its fixed position in ViewModel.Items, which must hold the four
		/// sources in this order. Any other sender throws ArgumentException.
		/// </summary>
		[Action("ListButtonClicked:")]
		void ListButtonClicked(NSObject sender)
		{
            if (sender == _recentFilesButton)
            {
                SelectedImportItem = ViewModel.Items[0];
            }
            else if (sender == _browseFileButton)
            {
                SelectedImportItem = ViewModel.Items[1];
            }
            else if (sender == _googleContactsButton)
            {
                SelectedImportItem = ViewModel.Items[2];
            }
            else if (sender == _outlookContactsButton)
            {
                SelectedImportItem = ViewModel.Items[3];
            }
            else {
                throw new ArgumentException("Unknown button");       
            }
			
		}
		#endregion

		/// <summary>
		/// Disposes each outlet that is set and nulls it afterwards.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (this._bottomBox != null)
			{
				this._bottomBox.Dispose();
				this._bottomBox = null;
			}
			if (this._browseFileButton != null)
			{
				this._browseFileButton.Dispose();
				this._browseFileButton = null;
			}
			if (this._cancelButton != null)
			{
				this._cancelButton.Dispose();
				this._cancelButton = null;
			}
			if (this._googleContactsButton != null)
			{
				this._googleContactsButton.Dispose();
				this._googleContactsButton = null;
			}
			if (this._importButton != null)
			{
				this._importButton.Dispose();
				this._importButton = null;
			}
			if (this._outlookContactsButton != null)
			{
				this._outlookContactsButton.Dispose();
				this._outlookContactsButton = null;
			}
			if (this._recentFilesButton != null)
			{
				this._recentFilesButton.Dispose();
				this._recentFilesButton = null;
			}
			if (this._recentFilesCollectionView != null)
			{
				this._recentFilesCollectionView.Dispose();
				this._recentFilesCollectionView = null;
			}
			if (this._recentFilesScrollView != null)
			{
				this._recentFilesScrollView.Dispose();
				this._recentFilesScrollView = null;
			}
			if (this._emptyListTextField != null)
			{
				this._emptyListTextField.Dispose();
				this._emptyListTextField = null;
			}
		}
		#endregion
	}
}
