using AppKit;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac.Views;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.DCDesktop.Mac.DataSources
{
    /// <summary>
    /// Supplies the recently opened data files to a collection view using the "recentFileItem" identifier.
    /// </summary>
    public class RecentlyOpenedDataFilesViewDataSource : NSCollectionViewDataSource
    {
        public IEnumerable<DataFileWrapper> Items { get; set; }

        /// <summary>
        /// Raised with the count each time the collection view asks for it.
        /// </summary>
        public event EventHandler<nint> NumberOfItemsChanged;

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            var count = Items.Count();
            NumberOfItemsChanged?.Invoke(this, count);
            return count;
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            var item = collectionView.MakeItem("recentFileItem", indexPath) as RecentDataFileCollectionViewItem;
            item.DataFileWrapper = Items.ElementAt((int)indexPath.Item);
            return item;
        }
    }
}
