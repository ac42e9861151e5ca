/*
 * Relays an NSCollectionView's selection and deselection callbacks as one SelectionChanged event
 * with empty arguments, dropping the changed index paths.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace DYMO.DCDesktop.Mac.Delegates
{
	public class CollectionViewChangedDelegate : NSCollectionViewDelegateFlowLayout
	{
		public event EventHandler SelectionChanged;

		[Export("collectionView:didSelectItemsAtIndexPaths:")]
        public override void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
        {
            SelectionChanged?.Invoke(this, new EventArgs());
        }

		/// <summary>
		/// Deselection raises the same event, so handlers must read the view's current selection
		/// themselves.
		/// </summary>
		[Export("collectionView:didDeselectItemsAtIndexPaths:")]
        public override void ItemsDeselected(NSCollectionView collectionView, NSSet indexPaths)
        {
            SelectionChanged?.Invoke(this, new EventArgs());
        }
	}
}
