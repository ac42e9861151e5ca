/*
 * Places equally sized items left to right and wraps to a new row when the next item would reach
 * the collection view's right edge. PrepareLayout rebuilds a cache of frames for section 0, and
 * the size, rect and per-item queries all read that cache, so a subclass can change placement by
 * overriding SetupAttributes alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AppKit;
using Foundation;

using CoreGraphics;

namespace DYMO.DCDesktop.Mac.Layouts
{
    [Register("CollectionViewLeftFlowLayout")]
    public class CollectionViewLeftFlowLayout : NSCollectionViewFlowLayout
    {
        protected NSCollectionViewLayoutAttributes[] _cachedAttributes;
        protected CGRect _contentBounds;

        public CollectionViewLeftFlowLayout(IntPtr handle) : base(handle)
        {
        }

        public override void PrepareLayout()
        {
            base.PrepareLayout();
            SetupAttributes();
        }

        protected virtual void SetupAttributes()
        {
            _contentBounds = new CGRect();
            nfloat x = SectionInset.Left;
            nfloat y = 0;

            var attributes = new List<NSCollectionViewLayoutAttributes>();

            for (int i = 0; i < CollectionView.GetNumberOfItems(0); i++)
            {
                if (i > 0)
                {
                    // With a left inset of 10, a width of 100, a spacing of 10 and a right edge at
                    // 350, items land at x 10, 120 and 230. The fourth would need 340 + 100 >=
                    // 350, so it wraps. The row gap reuses MinimumInteritemSpacing.
                    if (x + ItemSize.Width >= CollectionView.Bounds.Right)
                    {
                        x = SectionInset.Left;
                        y += ItemSize.Height + MinimumInteritemSpacing;
                    }
                }

                NSIndexPath indexPath = NSIndexPath.Create(0, i);
                NSCollectionViewLayoutAttributes nsAttributes = NSCollectionViewLayoutAttributes.CreateForItem(indexPath);
                nsAttributes.Frame = new CGRect(x, y, ItemSize.Width, ItemSize.Height);
                attributes.Add(nsAttributes);
                x += ItemSize.Width + MinimumInteritemSpacing;

                _contentBounds = _contentBounds.UnionWith(nsAttributes.Frame);
            }

            _cachedAttributes = attributes.ToArray();
        }

        public override CGSize CollectionViewContentSize => _contentBounds.Size;

        public override NSCollectionViewLayoutAttributes[] GetLayoutAttributesForElements(CGRect rect)
        {
            return _cachedAttributes.Where(p => p.Frame.IntersectsWith(rect)).ToArray();
        }

        public override NSCollectionViewLayoutAttributes GetLayoutAttributesForItem(NSIndexPath indexPath)
        {
            // Looks up by item index alone and ignores the section; an index beyond the cache
            // throws.
            return _cachedAttributes[(long)indexPath.Item];
        }
    }
}
