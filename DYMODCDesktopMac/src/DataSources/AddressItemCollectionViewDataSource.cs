/*
 * Supplies address-list entries to an AppKit collection view, building one view item per entry of
 * Items. Each item is set up from the current Enable, EnableEditing and SelectedEntries values
 * when it is fetched. When EnableGrouping is set, the item also gets a letter header through
 * ValidateGroupingHeader. Selection clicks come back out through SelectedItemChanged, and count
 * changes through NumberOfItemsChanged; SelectedEntries is never changed here, so subscribers must
 * update it.
 */
using System;
using System.Linq;
using DYMO.AddressBook;
using AppKit;
using Foundation;
using System.Collections.ObjectModel;
using DYMO.DCDesktop.Mac.Views;

namespace DYMO.DCDesktop.Mac.DataSources
{
	public class AddressItemCollectionViewDataSource : NSCollectionViewDataSource
	{
		public ObservableCollection<AddressListEntry> Items { get; set; }
		public ObservableCollection<AddressListEntry> SelectedEntries { get; set; }
		public bool EnableEditing { get; set; }

		public bool Enable { get; set; } = true;

		public bool EnableGrouping { get; set; }
		public event EventHandler<nint> NumberOfItemsChanged;
		public event EventHandler SelectedItemChanged;
		AddressListEntry currentClickedEntry;
		/// <summary>
		/// Starts at -1, which no count can equal, so the first GetNumberofItems call always raises
		/// NumberOfItemsChanged, even for zero items.
		/// </summary>
		private nint _lastNumberOfItems = -1;

		public AddressItemCollectionViewDataSource()
		{

		}

		public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            AddressBookEntryViewItem addressViewItem = collectionView.MakeItem("addressBookEntryItem", indexPath) as AddressBookEntryViewItem;
			var itemToAdd = Items.ElementAt((int)indexPath.Item);
			addressViewItem.Index = (int)indexPath.Item;
			addressViewItem.Enabled = Enable;
			addressViewItem.AddressEntry = itemToAdd;
			addressViewItem.CanEditAddress = EnableEditing;
			// Selection is read from SelectedEntries on every fetch, so an item shown again
			// reflects later changes to that collection.
			addressViewItem.Selected = SelectedEntries.Contains(itemToAdd);
			addressViewItem.OnSelectItemChanged += AddressViewItem_OnSelectItemChanged;
			if(EnableGrouping)
			{
				ValidateGroupingHeader(addressViewItem, (int)indexPath.Item);
			}
            return addressViewItem;
        }

		public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
		{
			// A null Items yields a count of zero rather than throwing.
			var cnt = Items?.Count() ?? 0;
			if(cnt != _lastNumberOfItems)
			{
				_lastNumberOfItems = cnt;
				NumberOfItemsChanged?.Invoke(this, cnt);
			}
			return cnt;;
		}

		/// <summary>
		/// Shows a letter header only on the first entry of a run sharing one upper-cased first
		/// character, so Items must be sorted to get one header per letter. For example, "anna",
		/// "Ben", "bob" gives A at index 0 and B at index 1. A null or empty RawData gets no header.
		/// </summary>
		void ValidateGroupingHeader(AddressBookEntryViewItem addressViewItem, int itemIndex)
		{
			var currentChar = (addressViewItem.AddressEntry.RawData ?? "").ToUpper().FirstOrDefault();
			var clearChar = ' ';
			if(itemIndex - 1 >= 0)
			{
				var prevItem = Items.ElementAt(itemIndex -1);
				if(currentChar == (prevItem.RawData ?? "").ToUpper().FirstOrDefault())
				{
					return;
				}
			}
			if(currentChar != clearChar && char.IsLetter(currentChar))
			{
				addressViewItem.DisplayHeaderVowel(currentChar);
			}
			
		}

		void AddressViewItem_OnSelectItemChanged(object sender, EventArgs e)
		{
			var selectedView = sender as AddressBookEntryViewItem;
			// Raises the event only when the view's Selected flag disagrees with SelectedEntries
			// membership, such as a newly checked entry not yet in the list; handlers get the view
			// item as sender and no event args.
			if(selectedView.Selected && !SelectedEntries.Contains(selectedView.AddressEntry))
			{
				
				SelectedItemChanged?.Invoke(sender, null);
			}
			else if (!selectedView.Selected && SelectedEntries.Contains(selectedView.AddressEntry))
			{
				SelectedItemChanged?.Invoke(sender, null);
			}
		}
	}
}
