/*
 * Supplies an NSCollectionView with favorite-label cells, one per element of Items, in a single
 * section. The view asks GetNumberofItems for the count, then calls GetItem for each visible
 * index, which fills a recycled cell with the matching element.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac.CustomControllers;

namespace DYMO.DCDesktop.Mac.DataSources
{
    public class FavoriteLabelWrapperCollectionViewDataSource : NSCollectionViewDataSource
    {
        public IEnumerable<FavoriteLabelWrapper> Items { get; set; }

        public event EventHandler<nint> NumberOfItemsChanged;

        private nint _lastNumberOfItems = -1;

        public FavoriteLabelWrapperCollectionViewDataSource() : base()
        {
        }

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            // Items must be assigned before the collection view first loads, and Count()
            // enumerates the sequence again on every call.
            var currNumberOfItems = Items.Count();
            if (currNumberOfItems != _lastNumberOfItems)
            {
                NumberOfItemsChanged?.Invoke(this, currNumberOfItems);
            }

            return currNumberOfItems;
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            // The "labelItem" identifier must produce a FavoriteLabelCollectionViewItem, or the
            // cast yields null and the next line throws.
            var item = collectionView.MakeItem("labelItem", indexPath) as FavoriteLabelCollectionViewItem;

            item.FavoriteLabelWrapper = Items.ElementAt((int)indexPath.Item);
            return item;
        }
    }
}
