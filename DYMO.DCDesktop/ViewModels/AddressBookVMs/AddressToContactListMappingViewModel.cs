using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DYMO.AddressBook;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.DCDesktop.ViewModels.AddressBookVMs
{
	/// <summary>
	/// The address book's lists for an address object's add-to-list popover, each checked where it holds the object's
	/// address (CurrentContactRowData). Selecting a list by its ID adds the address to it (telling of it with
	/// AddressEntriesFromAddressObjectAddedEvent), or takes it out of a list that holds it.
	/// </summary>
	public class AddressToContactListMappingViewModel : BaseViewModelWithServices
	{
		/// <summary>A list of the address book and whether it holds the address.</summary>
		public class CheckedAddressList
		{
			public AddressList AddressList { get; set; }

			public bool? Checked { get; set; }
		}

		string _currentContactRowData;
		ICommand _selectedCommand;

		/// <summary>Setting it reads the lists again (OnAdressListChanged tells when they are in).</summary>
		public string CurrentContactRowData
		{
			get { return _currentContactRowData; }
			set
			{
				_currentContactRowData = value;
				LoadLists();
			}
		}

		/// <summary>Null until read.</summary>
		public IList<CheckedAddressList> AddressLists { get; private set; }

		/// <summary>Raised on the main thread.</summary>
		public event EventHandler OnAdressListChanged;

		/// <summary>Its parameter is the list's ID.</summary>
		public ICommand SelectedCommand => _selectedCommand ?? (_selectedCommand = new DelegateCommand<int>(SelectList));

		async void LoadLists()
		{
			string address = _currentContactRowData;
			var lists = new List<CheckedAddressList>();
			foreach (AddressList list in await AddressBookDB.Instance.GetLists())
				lists.Add(new CheckedAddressList { AddressList = list, Checked = await AddressBookDB.Instance.IsExists(list, address) });
			ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper>().InvokeOnMainThread(() =>
			{
				if (address != _currentContactRowData)
					return;
				AddressLists = lists;
				OnAdressListChanged?.Invoke(this, EventArgs.Empty);
			});
		}

		async void SelectList(int listId)
		{
			CheckedAddressList item = AddressLists?.FirstOrDefault(l => l.AddressList.ID == listId);
			if (item == null || string.IsNullOrEmpty(_currentContactRowData))
				return;
			if (item.Checked == true)
			{
				await AddressBookDB.Instance.DeleteEntries(await AddressBookDB.Instance.FindInList(listId, _currentContactRowData));
			}
			else
			{
				await AddressBookDB.Instance.InsertEntry(new AddressListEntry { ListID = listId, RawData = _currentContactRowData });
				EventService.GetEvent<AddressBookDB.AddressEntriesFromAddressObjectAddedEvent>().Publish(listId, this);
			}
			LoadLists();
		}
	}
}
