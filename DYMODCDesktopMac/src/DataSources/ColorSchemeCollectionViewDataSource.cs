/*
 * Supplies a single-section NSCollectionView with one item per design in the assigned
 * MultipleLabelInfoWrapper.
 */
using AppKit;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac.Views;
using Foundation;

namespace DYMO.DCDesktop.Mac.DataSources
{
    public class ColorSchemeCollectionViewDataSource : NSCollectionViewDataSource
    {
        private MultipleLabelInfoWrapper _wrapper;
        public MultipleLabelInfoWrapper Wrapper
        {
            get { return _wrapper; }
            set { _wrapper = value; }
        }


        public ColorSchemeCollectionViewDataSource() : base()
        {
        }


        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            // Wrapper must be set before the view asks for counts; the section argument is ignored
            // because there is only one section.
            return Wrapper.Designs.Count;
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            ColorSchemeCollectionViewItem item = collectionView.MakeItem("colorSchemeItem", indexPath) as ColorSchemeCollectionViewItem;
            // The item index maps directly onto the position in Designs.
            item.Wrapper = Wrapper.Designs[(int)indexPath.Item];
            return item;
        }
    }
}
