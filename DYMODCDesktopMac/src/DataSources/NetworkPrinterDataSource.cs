/*
 * Shows discovered network printers in a single-section NSCollectionView, one item per printer, in
 * the order the supplied sequence yields them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControllers;

namespace DYMO.DCDesktop.Mac.DataSources
{
    public class NetworkPrinterDataSource : NSCollectionViewDataSource
    {
        /// <summary>
        /// The sequence is kept as given and enumerated again on every count and item request, so
        /// each reload reads its current contents.
        /// </summary>
        IEnumerable<DYMO.DCDesktop.ViewModels.DiscoveredPrinter> _printers;

        public NetworkPrinterDataSource(IEnumerable<DYMO.DCDesktop.ViewModels.DiscoveredPrinter> printers)
        {
            _printers = printers;
        }

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            return _printers.Count();
        }
        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, Foundation.NSIndexPath indexPath)
        {
            NetworkPrinterCollectionViewItem item = collectionView.MakeItem("networkPrinterItem", indexPath) as NetworkPrinterCollectionViewItem;
            // ElementAt walks the sequence up to the requested index, which must stay below the
            // count reported above.
            item.Printer = _printers.ElementAt((int)indexPath.Item);
            return item;
        }
    }
}
