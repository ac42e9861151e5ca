/*
 * Shows label choices in an NSCollectionView as up to three sections: detected labels when the
 * printer connection reports a current consumable, recently used labels when any exist, and all
 * labels last. Every callback recomputes the section count through GetNumberOfSections and maps a
 * section index to a label group from that count and the presence of recently used items, so
 * counts, items and headers share one mapping. Only items in the detected section receive the roll
 * status. Items must be assigned before the view queries this source, because every method
 * enumerates it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.LabelAPI.Public.Interfaces;
using Foundation;

namespace DYMO.DCDesktop.Mac.DataSources
{
    public class MultipleLabelCollectionViewDataSource : NSCollectionViewDataSource
    {
        private IEnumerable<MultipleLabelInfoWrapper> _items;
        public IEnumerable<MultipleLabelInfoWrapper> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        /// <summary>
        /// The detected section appears only when this object is also an IRollStatus with a
        /// non-null CurrentConsumable, and that same IRollStatus is handed to detected items.
        /// </summary>
        public IPrinterCommunication PrinterCommunication { get; set; }

        private nint _lastNumberOfItems = -1;
        public event EventHandler<nint> NumberOfItemsChanged;
        #region MultipleLabelCollectionViewDataSource

        #region Methods

        public override nint GetNumberOfSections(NSCollectionView collectionView)
        {
            // With no items there are no sections, even when a consumable is present.
            if (Items.Count() == 0)
                return 0;

            // The detected section depends on a consumable being reported, not on whether any
            // Detected items exist.
            bool hasCurrentConsumable = false;
            IRollStatus rollStatus = PrinterCommunication as IRollStatus;
            if (rollStatus != null && rollStatus.CurrentConsumable != null)
                hasCurrentConsumable = true;

            bool hasRecentlyUsed = Items.Where(p => p.GroupType == ELabelGroupType.RecentlyUsed).Count() > 0;

            // Starting at 1 reserves the all-labels section, which is always last; for example a
            // consumable plus recently used items gives 3 sections: detected 0, recent 1, all 2.
            int sectionsCount = 1;
            if (hasCurrentConsumable)
            {
                sectionsCount++;
            }
            if (hasRecentlyUsed)
            {
                sectionsCount++;
            }

            return sectionsCount;
        }

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            nint numItems = 0;
            // The section count is recomputed here to choose which group each section index stands
            // for.
            nint sections = GetNumberOfSections(collectionView);
            switch (sections)
            {
                case 3:
                    switch (section)
                    {
                        case 0:
                            numItems = Items.Where(p => p.GroupType == ELabelGroupType.Detected).Count();
                            break;
                        case 1:
                            numItems = Items.Where(p => p.GroupType == ELabelGroupType.RecentlyUsed).Count();
                            break;
                        case 2:
                            numItems = Items.Where(p => p.GroupType == ELabelGroupType.AllLabels).Count();
                            break;
                    }
                    break;
                case 2:
                    // With two sections the extra one is either recent or detected; existing
                    // recently used items mean the count came from them, otherwise it came from
                    // the consumable, so detected comes first.
                    bool hasRecentlyUsed = Items.Where(p => p.GroupType == ELabelGroupType.RecentlyUsed).Count() > 0;
                    if (hasRecentlyUsed)
                    {
                        switch (section)
                        {
                            case 0:
                                numItems = Items.Where(p => p.GroupType == ELabelGroupType.RecentlyUsed).Count();
                                break;
                            case 1:
                                numItems = Items.Where(p => p.GroupType == ELabelGroupType.AllLabels).Count();
                                break;
                        }
                    }
                    else
                    {
                        switch (section)
                        {
                            case 0:
                                numItems = Items.Where(p => p.GroupType == ELabelGroupType.Detected).Count();
                                break;
                            case 1:
                                numItems = Items.Where(p => p.GroupType == ELabelGroupType.AllLabels).Count();
                                break;
                        }
                    }
                    break;
                default:
                    // With one section there is neither a consumable nor a recently used item, so
                    // Detected entries are folded in here: for example 4 Detected and 10 AllLabels
                    // items give 14.
                    numItems = Items.Where(p => p.GroupType != ELabelGroupType.RecentlyUsed).Count();
                    break;
            }
            return numItems;
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            // Computed once up front for the two-section branch, which must tell recent from
            // detected.
            bool hasRecentlyUsed = Items.Where(p => p.GroupType == ELabelGroupType.RecentlyUsed).Count() > 0;
            nint sections = GetNumberOfSections(collectionView);
            // The item is created before the lookup, so it is returned even if the lookup below
            // fails.
            MultipleLabelCollectionViewItem item = collectionView.MakeItem("multipleLabelItem", indexPath) as MultipleLabelCollectionViewItem;
            // An index past the end of its group makes ElementAt throw
            // ArgumentOutOfRangeException; the catch swallows it, and the item keeps its earlier
            // Wrapper and RollStatus.
            try
            {
                switch (sections)
                {
                    case 3:
                        switch (indexPath.Section)
                        {
                            case 0:
                                item.Wrapper = Items.Where(p => p.GroupType == ELabelGroupType.Detected).ElementAt((int)indexPath.Item);
                                // Only detected items get the roll status; the other branches set
                                // null explicitly, because a reused item could still hold a
                                // previous status.
                                item.RollStatus = PrinterCommunication as IRollStatus;
                                break;
                            case 1:
                                item.Wrapper = Items.Where(p => p.GroupType == ELabelGroupType.RecentlyUsed).ElementAt((int)indexPath.Item);
                                item.RollStatus = null;
                                break;
                            case 2:
                                item.Wrapper = Items.Where(p => p.GroupType == ELabelGroupType.AllLabels).ElementAt((int)indexPath.Item);
                                item.RollStatus = null;
                                break;
                        }
                        break;
                    case 2:
                        if (hasRecentlyUsed)
                        {
                            switch (indexPath.Section)
                            {
                                case 0:
                                    item.Wrapper = Items.Where(p => p.GroupType == ELabelGroupType.RecentlyUsed).ElementAt((int)indexPath.Item);
                                    item.RollStatus = null;
                                    break;
                                case 1:
                                    item.Wrapper = Items.Where(p => p.GroupType == ELabelGroupType.AllLabels).ElementAt((int)indexPath.Item);
                                    item.RollStatus = null;
                                    break;
                            }
                        }
                        else
                        {
                            switch (indexPath.Section)
                            {
                                case 0:
                                    item.Wrapper = Items.Where(p => p.GroupType == ELabelGroupType.Detected).ElementAt((int)indexPath.Item);
                                    item.RollStatus = PrinterCommunication as IRollStatus;
                                    break;
                                case 1:
                                    item.Wrapper = Items.Where(p => p.GroupType == ELabelGroupType.AllLabels).ElementAt((int)indexPath.Item);
                                    item.RollStatus = null;
                                    break;
                            }
                        }
                        break;
                    default:
                        // One section shows every item except Recently used, matching the count above.
                        item.Wrapper = Items.Where(p => p.GroupType != ELabelGroupType.RecentlyUsed).ElementAt((int)indexPath.Item);
                        item.RollStatus = null;
                        break;
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                //sometimes exception occurs here
            }


            return item;
        }

        public override NSView GetView(NSCollectionView collectionView, NSString kind, NSIndexPath indexPath)
        {
            // The title doubles as the identifier of the header view to make; this default covers
            // the one-section case, where only the text is set.
            string title = "allLabels";

            bool hasRecentlyUsed = Items.Where(p => p.GroupType == ELabelGroupType.RecentlyUsed).Count() > 0;
            nint sections = GetNumberOfSections(collectionView);


            string lblText = "";
            // The same section mapping as GetNumberofItems, so each header names the group whose
            // items follow it.
            switch (sections)
            {
                case 3:
                    switch (indexPath.Section)
                    {
                        case 0:
                            title = "detectedLabels";
                            lblText = PaperSelectionLoc.DetectedLabels.ToUpper();
                            break;
                        case 1:
                            title = "recentLabels";
                            lblText = PaperSelectionLoc.RecentLabels.ToUpper();
                            break;
                        case 2:
                            title = "allLabels";
                            lblText = PaperSelectionLoc.AllLabels.ToUpper();
                            break;
                    }
                    break;
                case 2:
                    if (hasRecentlyUsed)
                    {
                        switch (indexPath.Section)
                        {
                            case 0:
                                title = "recentLabels";
                                lblText = PaperSelectionLoc.RecentLabels.ToUpper();
                                break;
                            case 1:
                                title = "allLabels";
                                lblText = PaperSelectionLoc.AllLabels.ToUpper();
                                break;
                        }
                    }
                    else
                    {
                        switch (indexPath.Section)
                        {
                            case 0:
                                title = "detectedLabels";
                                lblText = PaperSelectionLoc.DetectedLabels.ToUpper();
                                break;
                            case 1:
                                title = "allLabels";
                                lblText = PaperSelectionLoc.AllLabels.ToUpper();
                                break;
                        }
                    }
                    break;
                default:
                    lblText = PaperSelectionLoc.AllLabels.ToUpper();
                    break;
            }

            // The header is made with the identifier chosen above and used as a text field.
            var label = collectionView.MakeSupplementaryView(NSCollectionElementKind.SectionHeader, title, indexPath) as NSTextField;
            // Each time a header is supplied it gets a new vertically centered cell, and the style
            // and text are applied after that.
            label.Cell = new VerticallyCenteredTextFieldCell();
            label.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine2, UIColors.UIMain, UIColors.TextColor);

            // The layer is enabled so that it exists before its background color is set.
            label.WantsLayer = true;
            label.Layer.BackgroundColor = UIColors.UIMain.CGColor;
            label.StringValue = lblText;
            return label;
        }

        #endregion

        #region Properties
        #endregion

        #endregion
    }
}
