/*
 * Stores address lists and their entries in a SQLite file under the user's Documents folder,
 * through one shared AddressBookDB object. The private constructor creates the folder and the
 * connection, then starts a background task that creates both tables. Every data method awaits
 * that task before querying, so calls made right after startup wait rather than hit missing
 * tables. AddressList and AddressListEntry map to the "list" and "addresslistentry" tables, and an
 * entry points to its list through ListID. An entry also runs its own inline editing: EditCommand
 * starts it, and DoneEditingCommand saves the entry and publishes AddressListEntryEditedEvent only
 * if RawData was assigned in between.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using EventService = DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using SQLite;

namespace DYMO.AddressBook
{
    public class AddressBookDB
    {
        private SQLiteAsyncConnection _db;
        private Task _initTask;

        private static AddressBookDB _instance = null;
        /// <summary>
        /// Creates the object on first read and returns that same object afterwards; the check and
        /// the assignment are not locked.
        /// </summary>
        public static AddressBookDB Instance { 
            get 
            {
                AddressBookDB instance = _instance != null ? _instance : new AddressBookDB();
                _instance = instance;
                return instance;
            }  
        }

        private AddressBookDB()
        {
            // Get an absolute path to the database file
            string fullPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            fullPath = Path.Combine(fullPath, "DYMO Connect", "Address Books");
            if (!Directory.Exists(fullPath))
                Directory.CreateDirectory(fullPath);

            string FilePath = Path.Combine(fullPath, "addressbook.db");

            _db = new SQLiteAsyncConnection(FilePath, storeDateTimeAsTicks: true);
            // Table creation runs on a thread pool task kept in _initTask. If it fails, each later
            // await of _initTask rethrows that failure.
            _initTask = Task.Run(async () =>
            {
                await _db.CreateTableAsync<AddressList>();
                await _db.CreateTableAsync<AddressListEntry>();
            });
        }

        public async Task<List<AddressList>> GetLists()
        {
            // make sure DB is initialized
            await _initTask;

            return await _db.Table<AddressList>().ToListAsync();
        }

        /// <summary>
        /// Returns only rows whose ListID equals list.ID. With needSort false, rows come back in
        /// whatever order the database returns them.
        /// </summary>
        public async Task<List<AddressListEntry>> GetEntriesForList(AddressList list, bool needSort = true, bool orderByAsc = true)
        {
            // make sure DB is initialized
            await _initTask;

            if (needSort)
            {
                // Sorting happens in memory after the list's rows are loaded, comparing RawData
                // upper-cased so case does not affect order. An entry with null RawData sorts
                // before all others in ascending order.
                IEnumerable<AddressListEntry> elementList = await _db.Table<AddressListEntry>().Where(e => e.ListID == list.ID).ToListAsync();
                if (orderByAsc)
                    return elementList.OrderBy(o => o.RawData?.ToUpper()).ToList();
                else
                    return elementList.OrderByDescending(o => o.RawData?.ToUpper()).ToList();
            }
            else
                return await _db.Table<AddressListEntry>().Where(e => e.ListID == list.ID).ToListAsync();
        }

        public async Task InsertEntry(AddressListEntry entry)
        {
            // make sure DB is initialized
            await _initTask;

            await _db.InsertAsync(entry);
        }

        public async Task UpdateEntry(AddressListEntry entry)
        {
            // make sure DB is initialized
            await _initTask;

            await _db.UpdateAsync(entry);
        }

        public async Task DeleteEntry(AddressListEntry entry)
        {
            await DeleteEntries(new List<AddressListEntry>() { entry });
        }

        public async Task DeleteEntries(IEnumerable<AddressListEntry> entries)
        {
            // make sure DB is initialized
            await _initTask;

            // The delete removes every row whose ID is among the IDs of the given entries, so only
            // ID matters, not the other fields.
            IEnumerable<int> ids = entries.Select(e => e.ID);
            await _db.Table<AddressListEntry>().DeleteAsync(entry => ids.Contains(entry.ID));
        }

        public async Task DeleteAllEntriesForList(AddressList list)
        {
            // make sure DB is initialized
            await _initTask;

            // Removes the entries but not the list row. DeleteList removes only the list row, so a
            // list's entries stay in the table unless this is also called.
            await _db.Table<AddressListEntry>().DeleteAsync(e => e.ListID == list.ID);
        }

        public async Task InsertList(AddressList list)
        {
            // make sure DB is initialized
            await _initTask;

            await _db.InsertAsync(list);
        }

        public async Task UpdateList(AddressList list)
        {
            // make sure DB is initialized
            await _initTask;

            await _db.UpdateAsync(list);
        }

        public async Task DeleteList(AddressList list)
        {
            // make sure DB is initialized
            await _initTask;

            await _db.DeleteAsync(list);
        }

        public async Task<bool> IsExists(AddressList list, string value)
        {
            // make sure DB is initialized
            await _initTask;

            // Compares RawData exactly through SQL equality, which is case-sensitive for text by
            // default. The sort in GetEntriesForList ignores case, so "abc" and "ABC" sort
            // together but do not match here.
            return await _db.Table<AddressListEntry>().Where(e => e.ListID == list.ID && e.RawData == value).FirstOrDefaultAsync() != null;
        }

        public async Task<IList<AddressListEntry>> FindInList(int listId, string value)
        {
            // make sure DB is initialized
            await _initTask;

            // Unlike IsExists, this takes a bare list id and returns every match, so a duplicated
            // value yields more than one entry.
            return await _db.Table<AddressListEntry>().Where(e => e.ListID == listId && e.RawData == value).ToListAsync();
        }

        public class AddressEntriesFromAddressObjectAddedEvent : EventService.DYMOEvent<int>
        {
        }
    }

    [Table("list")]
    public class AddressList : BasePropertyNotify
    {
        [PrimaryKey, AutoIncrement, Column("id")]
        public int ID { get; set; }

        /// <summary>
        /// Name raises a change notification so bound views refresh, and ToString returns it so a
        /// list displays as its name.
        /// </summary>
        private string _name;
        [Column("name")]
        public string Name {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged();
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    [Table("addresslistentry")]
    public class AddressListEntry : BasePropertyNotify
    {
        [PrimaryKey, AutoIncrement,Column("id")]
        public int ID { get; set; }

        [Column("listid")]
        public int ListID { get; set; }

        [Column("firstname")]
        public virtual string FirstName { get; set; }

        [Column("lastname")]
        public virtual string LastName { get; set; }

        [Column("address")]
        public virtual string Address { get; set; }

        /// <summary>
        /// _dirty turns true on any RawData assignment, even one with the same value or one made
        /// while a row is loaded from the database. For that reason OnEdit clears it when editing
        /// begins.
        /// </summary>
        bool _dirty;
        string _rawData;

        [Column("rawdata")]
        public virtual string RawData {
            get
            {
                return _rawData;
            }
            set
            {
                _dirty = true;
                _rawData = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stored in the "fixed" column. OnDoneEditing sets it back to false whenever an edited
        /// entry is saved.
        /// </summary>
        private bool _fixed;
        [Column("fixed")]
        public bool Fixed
        {
            get
            {
                return _fixed;
            }
            set
            {
                _fixed = value;
                OnPropertyChanged();
            }
        }

        bool _isEditing;
        /// <summary>
        /// [Ignore] keeps this UI-only state out of the table.
        /// </summary>
        [Ignore]
        public bool IsEditing {
            get
            {
                return _isEditing;
            }
            set
            {
                _isEditing = value;
                OnPropertyChanged();
            }
        }

        DelegateCommand _editCommand;
        [Ignore]
        public ICommand EditCommand 
        { 
            get 
            {
                // Created on first read and reused afterwards, so bindings always see the same
                // command object.
                _editCommand = _editCommand != null ? _editCommand : new DelegateCommand(this.OnEdit);

                return _editCommand; 
            } 
        }

        /// <summary>
        /// Starts a clean edit: a RawData change from here on is what makes DoneEditing save.
        /// </summary>
        void OnEdit()
        {
            _dirty = false;
            IsEditing = true;           
        }

        DelegateCommand _doneEditingCommand;
        [Ignore]
        public ICommand DoneEditingCommand
        {
            get
            {
                _doneEditingCommand = _doneEditingCommand != null ? _doneEditingCommand : new DelegateCommand(this.OnDoneEditing);

                return _doneEditingCommand;
            }
        }

        /// <summary>
        /// Example: OnEdit clears _dirty and sets IsEditing. Assigning RawData then sets _dirty, so
        /// this method clears Fixed, writes the row, and publishes the entry. If only FirstName,
        /// LastName or Address changed, _dirty stays false and nothing is written. IsEditing turns
        /// false only after the save has been awaited.
        /// </summary>
        async void OnDoneEditing()
        {
            if (_dirty)
            {
                Fixed = false;
                await AddressBookDB.Instance.UpdateEntry(this);
                ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value.GetEvent<AddressListEntryEditedEvent>().Publish(this, null, null);
            }

            IsEditing = false;
        }
    }

    public class  AddressListEntryEditedEvent : EventService.DYMOEvent<AddressListEntry>
    {
    }

    public class AddressListEntryRowDataComparer : IEqualityComparer<AddressListEntry>
    {
        /// <summary>
        /// Shared instance, so callers need not allocate a comparer for each use in LINQ calls such
        /// as Distinct.
        /// </summary>
        public static readonly IEqualityComparer<AddressListEntry> Default = new AddressListEntryRowDataComparer();

        public bool Equals(AddressListEntry x, AddressListEntry y)
        {
            // Entries count as equal when their RawData strings are equal by ordinal comparison.
            // Two null RawData values are equal, and so are two null entries.
            return x?.RawData == y?.RawData;
        }

        public int GetHashCode(AddressListEntry obj)
        {
            // A null entry and null RawData both hash to 0. This agrees with Equals, because
            // objects that compare equal get the same hash.
            return obj?.RawData?.GetHashCode() ?? 0;
        }
    }
}
