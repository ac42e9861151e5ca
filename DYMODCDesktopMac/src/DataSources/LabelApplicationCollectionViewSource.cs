/*
 * Feeds label-application entries to an NSCollectionView. GetNumberofItems reports the size of
 * Items and raises NumberOfItemsChanged with that count, and GetItem gets a cell from the view and
 * binds the element at the requested index.
 */
using AppKit;
using DYMO.DCDesktop.Models;
using DYMO.DCDesktop.Mac.Views;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.DCDesktop.Mac.DataSources
{
    public class LabelApplicationCollectionViewSource : NSCollectionViewDataSource
    {
        public IEnumerable<LabelApplicationItem> Items { get; set; }

        public event EventHandler<nint> NumberOfItemsChanged;

        private nint _lastNumberOfItems = -1;

        public LabelApplicationCollectionViewSource() : base()
        {
        }

        /// <summary>
        /// Stores the sequence as given; it is enumerated again on each count and lookup, so a lazy
        /// source is re-read on every reload.
        /// </summary>
        public LabelApplicationCollectionViewSource(IEnumerable<LabelApplicationItem> labelApplications)
        {
            Items = labelApplications;
        }

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            var currNumberOfItems = Items.Count();
            if (currNumberOfItems != _lastNumberOfItems)
            {
                NumberOfItemsChanged?.Invoke(this, currNumberOfItems);
            }

            return currNumberOfItems;
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            // If the cell registered under this identifier is not a
            // LabelApplicationCollectionViewItem, the cast yields null and the next line throws.
            var item = collectionView.MakeItem("labelApplicationItem", indexPath) as LabelApplicationCollectionViewItem;

            item.LabelApplicationItem = Items.ElementAt((int)indexPath.Item);
            return item;
        }
    }
}
