/*
 * Feeds an NSCollectionView with clip art grouped into one section per distinct category name,
 * where a category shows its items only after the user expands it. Each callback rebuilds the
 * category list from Clipart by keeping only FavoriteClipArtWrapper entries and taking distinct
 * names in first-seen order, so section indices agree across calls as long as Clipart is
 * unchanged. Section headers report expand and collapse through Header_OnValueChanged, which
 * updates the expanded-name list, reloads the collection view captured in GetNumberofItems and
 * raises ExpandedSectionsChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.Views;
using Foundation;

namespace DYMO.DCDesktop.Mac.DataSources
{
    public class ClipArtCollectionViewDataSource : NSCollectionViewDataSource
    {
        /// <summary>
        /// Captured in GetNumberofItems so that Header_OnValueChanged has a view to reload; it
        /// stays null until the view has asked for an item count.
        /// </summary>
        private NSCollectionView _collectionView;
        /// <summary>
        /// Categories start collapsed: a name missing from this list reports zero items, and names
        /// are compared by string equality.
        /// </summary>
        private List<string> _expandedCategoryNames = new List<string>();
        public event EventHandler ExpandedSectionsChanged;

        private IEnumerable<BaseFavoriteWrapper> _clipart = new List<BaseFavoriteWrapper>();
        public IEnumerable<BaseFavoriteWrapper> Clipart
        {
            get { return _clipart; }
            set { _clipart = value; }
        }


        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            _collectionView = collectionView;
            // The early exit avoids looking up a category name in an empty list.
            if (_clipart.Count() == 0)
                return 0;

            IEnumerable<FavoriteClipArtWrapper> clipArts = _clipart.OfType<FavoriteClipArtWrapper>();
            // Distinct keeps first-seen order, so categories met as A, B, A, C map to sections
            // A=0, B=1, C=2, the same mapping GetItem and GetView compute.
            string catName = clipArts.Select(f => f.CategoryName).Distinct().ElementAt((int)section);
            bool isExpandedCategory = _expandedCategoryNames.Contains(catName);

            // A collapsed category reports zero items, so only its header is shown.
            return isExpandedCategory ?
                clipArts.Where(w => w.CategoryName == catName).Count() :
                0;
        }

        public override nint GetNumberOfSections(NSCollectionView collectionView)
        {
            IEnumerable<FavoriteClipArtWrapper> clipArts = _clipart.OfType<FavoriteClipArtWrapper>();
            // Collapsed categories still count as sections, which keeps their headers visible so
            // they can be expanded again.
            return clipArts.Select(w => w.CategoryName).Distinct().Count();
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            IEnumerable<FavoriteClipArtWrapper> clipArts = _clipart.OfType<FavoriteClipArtWrapper>();
            string catName = clipArts.Select(w => w.CategoryName).Distinct().ElementAt((int)indexPath.Section);
            IEnumerable<FavoriteClipArtWrapper> categoryClipart = clipArts.Where(w => w.CategoryName == catName);

            ClipartCollectionViewItem item = collectionView.MakeItem("clipartItem", indexPath) as ClipartCollectionViewItem;
            // indexPath.Item indexes the category's entries in the order they appear in Clipart.
            item.Wrapper = categoryClipart.ElementAt((int)indexPath.Item);
            return item;
        }

        public override NSView GetView(NSCollectionView collectionView, NSString kind, NSIndexPath indexPath)
        {
            IEnumerable<FavoriteClipArtWrapper> clipArts = _clipart.OfType<FavoriteClipArtWrapper>();
            IEnumerable<string> categoryNames = clipArts.Select(w => w.CategoryName).Distinct();
            string catName = categoryNames.ElementAt((int)indexPath.Section);
            int index = categoryNames.ToList().IndexOf(catName);

            ClipartCategoryHeader header = collectionView.MakeSupplementaryView(NSCollectionElementKind.SectionHeader, "sectionHeader", indexPath) as ClipartCategoryHeader;

            header.CollectionView = collectionView;
            // Removing before adding keeps a reused header from subscribing twice, which would run
            // the handler more than once per toggle.
            header.OnValueChanged -= Header_OnValueChanged;
            header.OnValueChanged += Header_OnValueChanged;

            header.HeaderText = catName;
            // Expansion state is set from the list each time, because reused header views may
            // carry another category's state.
            header.IsExpanded = _expandedCategoryNames.Contains(catName);

            return header;
        }

        /// <summary>
        /// Called after a header's IsExpanded has changed; the header's text is the category name
        /// that is added to or removed from the expanded list, and ReloadData makes the view query
        /// the counts again.
        /// </summary>
        private void Header_OnValueChanged(object sender, EventArgs e)
        {
            ClipartCategoryHeader header = sender as ClipartCategoryHeader;
            if (header.IsExpanded)
            {
                _expandedCategoryNames.Add(header.HeaderText);
            }
            else
            {
                _expandedCategoryNames.Remove(header.HeaderText);
            }

            _collectionView.ReloadData();
            if (ExpandedSectionsChanged != null)
                ExpandedSectionsChanged(this, EventArgs.Empty);
        }
    }
}
