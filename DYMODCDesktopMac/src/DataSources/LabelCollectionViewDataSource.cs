/*
 * Serves label objects to an NSCollectionView in one section: the count comes from Items, and each
 * requested index is bound to a recycled LabelCollectionViewItem.
 */
using AppKit;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.DCDesktop.Mac.DataSources
{
    public class LabelCollectionViewDataSource : NSCollectionViewDataSource
    {
        private IEnumerable<ILabel<ILayoutManager>> _items;

        public IEnumerable<ILabel<ILayoutManager>> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        public event EventHandler<nint> NumberOfItemsChanged;

        private nint _lastNumberOfItems = -1;

        public LabelCollectionViewDataSource() : base()
        {
        }

        /// <summary>
        /// The section argument is ignored, so any section would report the same count;
        /// NumberOfItemsChanged listeners receive the count taken here.
        /// </summary>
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
            var item = collectionView.MakeItem("labelItem", indexPath) as LabelCollectionViewItem;

            // ElementAt walks the sequence from the start unless it is an indexed list, so each
            // cell binding costs time linear in its index for plain enumerables.
            item.Label = Items.ElementAt((int)indexPath.Item);
            return item;
        }
    }
}
