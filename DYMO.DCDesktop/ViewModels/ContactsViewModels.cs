using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.AddressBook;
using DYMO.Application.AllPlatforms.Helpers;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Models;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// The DYMO address book page: its lists (from the address book database, after the lists box's two first items,
	/// New list and Rename list, which add a list or rename the chosen one when chosen), the chosen list's entries
	/// filtered by the search text, the selected entries, adding, renaming and deleting lists, and adding and
	/// deleting entries.
	/// </summary>
	public class DymoContactViewModel : BaseViewModelWithServices
	{
		AddressList _selectedAddressList;
		string _searchText, _editableListName, _newEntryAddress;
		bool _isEditingListName, _hasListNamingError, _selectAll, _isAddingEntry, _isDeletingEntry, _isDeletingList, _isFixing;
		int _fixedCount, _errorCount;
		readonly AddressList _newListItem = new AddressList { Name = ManageContactsLoc.NewList }, _renameListItem = new AddressList { Name = ManageContactsLoc.RenameList };
		ICommand _addListCommand, _cancelCommand, _confirmDeleteEntryCommand, _confirmDeleteListCommand, _confirmEditListCommand,
			_deleteEntryCommand, _deleteListCommand, _editListCommand, _fixAddressesCommand, _newEntryCommand, _submitNewEntryCommand;

		public DymoContactViewModel()
		{
			SelectedEntries.CollectionChanged += (s, e) => { OnPropertyChanged(nameof(SelectedCount)); CollectionsHaveChanged?.Invoke(this, EventArgs.Empty); };
			LoadLists();
		}

		public ObservableCollection<AddressList> Lists { get; } = new ObservableCollection<AddressList>();

		public ObservableCollection<AddressListEntry> Entries { get; } = new ObservableCollection<AddressListEntry>();

		public ObservableCollection<AddressListEntry> SelectedEntries { get; } = new ObservableCollection<AddressListEntry>();

		/// <summary>The entries whose text holds the search text (ignoring case); all of them without one.</summary>
		public IEnumerable<AddressListEntry> FilteredEntries => string.IsNullOrEmpty(SearchText) ? Entries : Entries.Where(e => (e.RawData ?? "").IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0);

		public AddressList SelectedAddressList
		{
			get { return _selectedAddressList; }
			set
			{
				if (value == _newListItem || value == _renameListItem)
				{
					(value == _newListItem ? AddListCommand : EditListCommand).Execute(null);
					return;
				}
				_selectedAddressList = value; OnPropertyChanged(); LoadEntries();
			}
		}

		/// <summary>The address book's lists, without the lists box's New list and Rename list.</summary>
		IEnumerable<AddressList> AddressLists => Lists.Skip(2);

		public string SearchText
		{
			get { return _searchText; }
			set { _searchText = value; OnPropertyChanged(); CollectionsHaveChanged?.Invoke(this, EventArgs.Empty); }
		}

		public string EditableListName
		{
			get { return _editableListName; }
			set { _editableListName = value; OnPropertyChanged(); }
		}

		public string NewEntryAddress
		{
			get { return _newEntryAddress; }
			set { _newEntryAddress = value; OnPropertyChanged(); }
		}

		public bool IsEditingListName
		{
			get { return _isEditingListName; }
			set { _isEditingListName = value; OnPropertyChanged(); }
		}

		public bool HasListNamingError
		{
			get { return _hasListNamingError; }
			set { _hasListNamingError = value; OnPropertyChanged(); }
		}

		public bool SelectAll
		{
			get { return _selectAll; }
			set
			{
				_selectAll = value;
				OnPropertyChanged();
				SelectedEntries.Clear();
				if (value)
					foreach (var entry in FilteredEntries)
						SelectedEntries.Add(entry);
				CollectionsHaveChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public bool IsAddingEntry
		{
			get { return _isAddingEntry; }
			set { _isAddingEntry = value; OnPropertyChanged(); }
		}

		public bool IsDeletingEntry
		{
			get { return _isDeletingEntry; }
			set { _isDeletingEntry = value; OnPropertyChanged(); }
		}

		public bool IsDeletingList
		{
			get { return _isDeletingList; }
			set { _isDeletingList = value; OnPropertyChanged(); }
		}

		public bool IsFixing
		{
			get { return _isFixing; }
			set { _isFixing = value; OnPropertyChanged(); }
		}

		public int FixedCount
		{
			get { return _fixedCount; }
			set { _fixedCount = value; OnPropertyChanged(); }
		}

		public int ErrorCount
		{
			get { return _errorCount; }
			set { _errorCount = value; OnPropertyChanged(); }
		}

		public int EntriesCount => Entries.Count;

		public int SelectedCount => SelectedEntries.Count;

		public ICommand AddListCommand => _addListCommand ?? (_addListCommand = new DelegateCommand(AddList));

		public ICommand EditListCommand => _editListCommand ?? (_editListCommand = new DelegateCommand(() => { EditableListName = SelectedAddressList?.Name; IsEditingListName = SelectedAddressList != null; }));

		public ICommand ConfirmEditListCommand => _confirmEditListCommand ?? (_confirmEditListCommand = new DelegateCommand(RenameList));

		public ICommand DeleteListCommand => _deleteListCommand ?? (_deleteListCommand = new DelegateCommand(() => IsDeletingList = SelectedAddressList != null));

		public ICommand ConfirmDeleteListCommand => _confirmDeleteListCommand ?? (_confirmDeleteListCommand = new DelegateCommand(DeleteList));

		public ICommand NewEntryCommand => _newEntryCommand ?? (_newEntryCommand = new DelegateCommand(() => IsAddingEntry = SelectedAddressList != null));

		public ICommand SubmitNewEntryCommand => _submitNewEntryCommand ?? (_submitNewEntryCommand = new DelegateCommand(AddEntry));

		public ICommand DeleteEntryCommand => _deleteEntryCommand ?? (_deleteEntryCommand = new DelegateCommand(() => IsDeletingEntry = SelectedCount > 0));

		public ICommand ConfirmDeleteEntryCommand => _confirmDeleteEntryCommand ?? (_confirmDeleteEntryCommand = new DelegateCommand(DeleteEntries));

		public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(() => { IsAddingEntry = IsDeletingEntry = IsDeletingList = false; NewEntryAddress = null; }));

		public ICommand FixAddressesCommand => _fixAddressesCommand ?? (_fixAddressesCommand = new DelegateCommand(FixAddresses));

		public event EventHandler CollectionsHaveChanged;

		public event EventHandler<AddressList> ListAdded, ListRemoved, ListNameChanged;

		async void LoadLists()
		{
			var lists = await AddressBookDB.Instance.GetLists();
			Lists.Add(_newListItem);
			Lists.Add(_renameListItem);
			foreach (var list in lists)
				Lists.Add(list);
			ListAdded?.Invoke(this, Lists.Last());
			if (SelectedAddressList == null)
				SelectedAddressList = AddressLists.FirstOrDefault();
		}

		async void LoadEntries()
		{
			var list = SelectedAddressList;
			var entries = list == null ? new List<AddressListEntry>() : await AddressBookDB.Instance.GetEntriesForList(list);
			if (list != SelectedAddressList)
				return;
			Entries.Clear();
			SelectedEntries.Clear();
			foreach (var entry in entries)
				Entries.Add(entry);
			OnPropertyChanged(nameof(EntriesCount));
			CollectionsHaveChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Adds a list under the first free name "List N" and chooses it.</summary>
		async void AddList()
		{
			var n = AddressLists.Count() + 1;
			while (Lists.Any(l => l.Name == "List " + n))
				n++;
			var list = new AddressList { Name = "List " + n };
			Lists.Add(list);
			await AddressBookDB.Instance.InsertList(list);
			ListAdded?.Invoke(this, list);
			SelectedAddressList = list;
		}

		async void RenameList()
		{
			var list = SelectedAddressList;
			var name = EditableListName?.Trim();
			HasListNamingError = list == null || string.IsNullOrEmpty(name) || Lists.Any(l => l != list && l.Name == name);
			if (HasListNamingError)
				return;
			list.Name = name;
			IsEditingListName = false;
			await AddressBookDB.Instance.UpdateList(list);
			ListNameChanged?.Invoke(this, list);
		}

		async void DeleteList()
		{
			var list = SelectedAddressList;
			IsDeletingList = false;
			if (list == null)
				return;
			await AddressBookDB.Instance.DeleteAllEntriesForList(list);
			await AddressBookDB.Instance.DeleteList(list);
			Lists.Remove(list);
			ListRemoved?.Invoke(this, list);
			SelectedAddressList = AddressLists.FirstOrDefault();
		}

		async void AddEntry()
		{
			var list = SelectedAddressList;
			if (list == null || string.IsNullOrWhiteSpace(NewEntryAddress))
				return;
			var entry = new AddressListEntry { ListID = list.ID, RawData = NewEntryAddress };
			await AddressBookDB.Instance.InsertEntry(entry);
			IsAddingEntry = false;
			NewEntryAddress = null;
			Entries.Add(entry);
			OnPropertyChanged(nameof(EntriesCount));
			CollectionsHaveChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Has the address fixer correct each selected entry: a corrected entry is stored with its new text and
		/// counted as fixed, one the fixer can't fix is counted as an error.</summary>
		async void FixAddresses()
		{
			var fixer = ServiceLocator.Instance.CreateTypeFromInterface<IAddressFixer>();
			FixedCount = ErrorCount = 0;
			IsFixing = true;
			foreach (var entry in SelectedEntries.ToList())
			{
				try
				{
					entry.RawData = await fixer.CorrectAddress(entry.RawData);
					entry.Fixed = true;
					await AddressBookDB.Instance.UpdateEntry(entry);
					FixedCount++;
				}
				catch (UnableToFixAddressException)
				{
					ErrorCount++;
				}
			}
			IsFixing = false;
			CollectionsHaveChanged?.Invoke(this, EventArgs.Empty);
		}

		async void DeleteEntries()
		{
			var entries = SelectedEntries.ToList();
			IsDeletingEntry = false;
			await AddressBookDB.Instance.DeleteEntries(entries);
			SelectedEntries.Clear();
			foreach (var entry in entries)
				Entries.Remove(entry);
			OnPropertyChanged(nameof(EntriesCount));
			CollectionsHaveChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// A cloud address book page (Google or Outlook): once loaded, the contacts of that service (the user signs in
	/// through its contacts helper), each as its name and first mailing address, filtered by the search text; fixing
	/// corrects the selected ones' addresses through the address fixer.
	/// </summary>
	public class CloudContactsViewModel : BaseViewModelWithServices
	{
		readonly EContactProvider _provider;
		string _searchText;
		bool _selectAll, _isFixing, _isLoaded;
		int _fixedCount, _errorCount;
		ICommand _fixAddressesCommand;

		public CloudContactsViewModel(EContactProvider provider)
		{
			_provider = provider;
			SelectedContacts.CollectionChanged += (s, e) => { OnPropertyChanged(nameof(SelectedCount)); ContactsCollectionChanged?.Invoke(this, EventArgs.Empty); };
		}

		public ObservableCollection<AddressListEntry> Contacts { get; } = new ObservableCollection<AddressListEntry>();

		public ObservableCollection<AddressListEntry> SelectedContacts { get; } = new ObservableCollection<AddressListEntry>();

		public IEnumerable<AddressListEntry> FilteredContacts => string.IsNullOrEmpty(SearchText) ? Contacts : Contacts.Where(e => (e.RawData ?? "").IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0);

		public string SearchText
		{
			get { return _searchText; }
			set { _searchText = value; OnPropertyChanged(); ContactsCollectionChanged?.Invoke(this, EventArgs.Empty); }
		}

		public bool SelectAll
		{
			get { return _selectAll; }
			set
			{
				_selectAll = value;
				OnPropertyChanged();
				SelectedContacts.Clear();
				if (value)
					foreach (var contact in FilteredContacts)
						SelectedContacts.Add(contact);
			}
		}

		public int ContactsCount => Contacts.Count;

		public int SelectedCount => SelectedContacts.Count;

		public int FixedCount
		{
			get { return _fixedCount; }
			set { _fixedCount = value; OnPropertyChanged(); }
		}

		public int ErrorCount
		{
			get { return _errorCount; }
			set { _errorCount = value; OnPropertyChanged(); }
		}

		public bool IsFixing
		{
			get { return _isFixing; }
			set { _isFixing = value; OnPropertyChanged(); }
		}

		public ICommand FixAddressesCommand => _fixAddressesCommand ?? (_fixAddressesCommand = new DelegateCommand(FixAddresses));

		public event EventHandler ContactsCollectionChanged;

		/// <summary>Signs in to the service and reads its contacts, once; a sign-in that gives no token loads nothing.</summary>
		public async void Load()
		{
			if (_isLoaded)
				return;
			_isLoaded = true;
			try
			{
				var helper = ServiceLocator.Instance.CreateMany<IContactsHelper>().Select(h => h.Value).FirstOrDefault(h => h.ContactProvider == _provider);
				var token = helper == null ? null : await helper.GetAccessToken();
				if (string.IsNullOrEmpty(token))
				{
					_isLoaded = false;
					return;
				}
				foreach (var contact in await helper.GetContacts(token))
				{
					var address = ContactSelectionViewModel.First(contact.MailingAddresses);
					var text = string.Join("\n", new[] { contact.FullName, address }.Where(t => !string.IsNullOrWhiteSpace(t)));
					if (text.Length > 0)
						Contacts.Add(new AddressListEntry { RawData = text, Address = address });
				}
			}
			catch (Exception e)
			{
				DYMOLog.Error(e);
			}
			OnPropertyChanged(nameof(ContactsCount));
			ContactsCollectionChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Has the address fixer correct each selected contact's address: a corrected one shows its new text
		/// and counts as fixed, one the fixer can't fix counts as an error.</summary>
		async void FixAddresses()
		{
			var fixer = ServiceLocator.Instance.CreateTypeFromInterface<IAddressFixer>();
			FixedCount = ErrorCount = 0;
			IsFixing = true;
			foreach (var contact in SelectedContacts.ToList())
			{
				try
				{
					contact.RawData = await fixer.CorrectAddress(contact.RawData);
					contact.Fixed = true;
					FixedCount++;
				}
				catch (UnableToFixAddressException)
				{
					ErrorCount++;
				}
			}
			IsFixing = false;
			ContactsCollectionChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>The manage contacts dialog: the DYMO, Google and Outlook pages and which of them is shown; closing its
	/// window ends the dialog.</summary>
	[Storyboard("ManageContacts", "ManageContacts")]
	public class ManageContactViewModel : BaseViewModelWithServices
	{
		ICommand _closeCommand;

		public ManageContactViewModel()
		{
			foreach (var page in new BaseViewModelWithServices[] { DymoVM, GoogleVM, OutlookVM })
				page.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(IsFixing)) OnPropertyChanged(nameof(IsFixing)); };
		}

		public DymoContactViewModel DymoVM { get; } = new DymoContactViewModel();

		EContactMode _mode = EContactMode.Dymo;

		public CloudContactsViewModel GoogleVM { get; } = new CloudContactsViewModel(EContactProvider.Google);

		public CloudContactsViewModel OutlookVM { get; } = new CloudContactsViewModel(EContactProvider.Outlook);

		/// <summary>The page shown; a cloud page's contacts load when it is first shown.</summary>
		public EContactMode Mode
		{
			get { return _mode; }
			set
			{
				_mode = value;
				if (value == EContactMode.Google)
					GoogleVM.Load();
				else if (value == EContactMode.Outlook)
					OutlookVM.Load();
			}
		}

		/// <summary>Whether a page is fixing addresses (the pages can't be switched meanwhile).</summary>
		public bool IsFixing => DymoVM.IsFixing || GoogleVM.IsFixing || OutlookVM.IsFixing;

		public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow()));
	}

	/// <summary>
	/// The contact selection dialog: the contacts of a signed-in contacts service as a table (name, e-mail, phone,
	/// address), filtered by the search text; Import closes it with the chosen rows' contacts in SelectedContacts.
	/// </summary>
	[Storyboard("ContactSelection", "ContactSelection")]
	public class ContactSelectionViewModel : BaseViewModelWithServices
	{
		List<DYMOContact> _contacts = new List<DYMOContact>(), _shown = new List<DYMOContact>();
		DataTable _table;
		string _searchText;
		bool _isLoading = true;
		ICommand _importCommand, _cancelCommand;

		public ContactSelectionViewModel(string accessToken, IContactsHelper helper)
		{
			Contacts = MakeTable();
			Load(accessToken, helper);
		}

		public DataTable Contacts
		{
			get { return _table; }
			private set { _table = value; OnPropertyChanged(); }
		}

		public bool IsLoading
		{
			get { return _isLoading; }
			private set { _isLoading = value; OnPropertyChanged(); }
		}

		public string SearchText
		{
			get { return _searchText; }
			set { _searchText = value; OnPropertyChanged(); SelectedIndices = new List<int>(); Contacts = MakeTable(); }
		}

		public bool AllowMultipleSelection => false;

		/// <summary>The indexes of the chosen rows of Contacts.</summary>
		public IList<int> SelectedIndices { get; set; } = new List<int>();

		public IEnumerable<DYMOContact> SelectedContacts => SelectedIndices.Where(i => i < _shown.Count).Select(i => _shown[i]);

		public ICommand ImportCommand => _importCommand ?? (_importCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow(true), () => SelectedIndices.Count > 0));

		public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow(false)));

		async void Load(string accessToken, IContactsHelper helper)
		{
			_contacts = (await helper.GetContacts(accessToken))?.ToList() ?? new List<DYMOContact>();
			Contacts = MakeTable();
			IsLoading = false;
		}

		internal static string First<T>(List<DYMOContactEntry<T>> entries) => (entries.FirstOrDefault(e => e.IsPrimary) ?? entries.FirstOrDefault())?.Value ?? "";

		/// <summary>One row per contact whose name, e-mail, phone or address holds the search text (ignoring case);
		/// Address is the first line of the primary mailing address, FullAddress all of it.</summary>
		DataTable MakeTable()
		{
			var table = new DataTable();
			table.Columns.AddRange(new[] { ContactSelectionLoc.Name, ContactSelectionLoc.Email, ContactSelectionLoc.Phone, ContactSelectionLoc.Address, ContactSelectionLoc.FullAddress });
			_shown = new List<DYMOContact>();
			foreach (var contact in _contacts)
			{
				var address = First(contact.MailingAddresses);
				var values = new[] { contact.FullName ?? "", First(contact.EMails), First(contact.Phones), address.Split('\n')[0], address };
				if (!string.IsNullOrEmpty(SearchText) && !values.Any(v => v.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0))
					continue;
				var row = new DataRow();
				for (int i = 0; i < values.Length; i++)
					row[table.Columns[i]] = values[i];
				table.Rows.Add(row);
				_shown.Add(contact);
			}
			return table;
		}
	}
}
