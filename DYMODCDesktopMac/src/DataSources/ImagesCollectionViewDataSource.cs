using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac.Views;
using Foundation;

namespace DYMO.DCDesktop.Mac.DataSources
{
    /// <summary>
    /// One flat section of images (the image pane's favourites or recents); a new list reloads the view and raises DataChanged.
    /// </summary>
    public class ImagesCollectionViewDataSource : NSCollectionViewDataSource
    {
        private NSCollectionView _collectionView;
        private IEnumerable<BaseFavoriteWrapper> _images = new List<BaseFavoriteWrapper>();
        public event EventHandler DataChanged;

        public IEnumerable<BaseFavoriteWrapper> Images
        {
            get { return _images; }
            set
            {
                _images = value ?? new List<BaseFavoriteWrapper>();
                _collectionView?.ReloadData();
                DataChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            _collectionView = collectionView;
            return _images.Count();
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            ClipartCollectionViewItem item = collectionView.MakeItem("clipartItem", indexPath) as ClipartCollectionViewItem;
            item.Wrapper = _images.ElementAt((int)indexPath.Item);
            return item;
        }
    }
}
