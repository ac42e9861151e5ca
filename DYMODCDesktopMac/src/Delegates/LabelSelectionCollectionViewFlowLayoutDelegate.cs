/*
 * Gives every section header of the collection view a fixed size of zero width and 30 points
 * height, whatever the section index.
 */
using System;
using CoreGraphics;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Views;

namespace DYMO.DCDesktop.Mac.Delegates
{
	public class LabelSelectionCollectionViewFlowLayoutDelegate : CollectionViewChangedDelegate
	{
		public override CGSize ReferenceSizeForHeader(AppKit.NSCollectionView collectionView, AppKit.NSCollectionViewLayout collectionViewLayout, nint section)
		{
			return new CGSize(0,30);
		}
	}
}
