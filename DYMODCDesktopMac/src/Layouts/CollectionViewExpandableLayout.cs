/*
 * Lays out address entries in one column, with each item's height following the length of its
 * text. It replaces the fixed-size grid built by the base class and reuses its cached attributes
 * and content bounds.
 */
using System;
using System.Collections.Generic;

using AppKit;
using Foundation;

using CoreGraphics;

using DYMO.AddressBook;
using DYMO.DCDesktop.Mac.DataSources;

namespace DYMO.DCDesktop.Mac.Layouts
{
    [Register("CollectionViewExpandableLayout")]
    public class CollectionViewExpandableLayout : CollectionViewLeftFlowLayout
    {
        public CollectionViewExpandableLayout(IntPtr handle) : base(handle)
        {
        }

        protected override void SetupAttributes()
        {
            _contentBounds = new CGRect();
            nfloat y = 0;
            var attributes = new List<NSCollectionViewLayoutAttributes>();
            for (var i = 0; i < CollectionView.GetNumberOfItems(0); i++)
            {
                // The data source must be an AddressItemCollectionViewDataSource holding
                // AddressListEntry items; otherwise a cast yields null and this line throws.
                var addressListEntry = (CollectionView.DataSource as AddressItemCollectionViewDataSource).Items[i] as AddressListEntry;
                var contentSize = NSTextField.CreateLabel(addressListEntry.RawData).SizeThatFits(new CGSize(ItemSize.Width, 1000f));
                // Height is the measured text height, at least 21, plus 2 and 30: a 15-point text
                // gives 53, and a 40-point text gives 72.
                nfloat height = contentSize.Height > 21f ? contentSize.Height : 21f;
                height += 2f;
                height += 30f;

                var indexPath = NSIndexPath.Create(0, i);
                NSCollectionViewLayoutAttributes nsAttributes = NSCollectionViewLayoutAttributes.CreateForItem(indexPath);
                nsAttributes.Frame = new CGRect(0, y, ItemSize.Width, height);
                attributes.Add(nsAttributes);

                _contentBounds = _contentBounds.UnionWith(nsAttributes.Frame);

                y += height + MinimumInteritemSpacing;
            }

            _cachedAttributes = attributes.ToArray();
        }
    }
}
