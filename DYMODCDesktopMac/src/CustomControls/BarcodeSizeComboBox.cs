/*
 * Fills a combo box with four barcode sizes, Small through ExtraLarge, and shows each as a
 * read-only text label with its display name. Each constructor runs the same initialization. It
 * gives the control a light gray 1-point border on a white layer and passes the list and the view
 * factory to the base class's SetDataSource.
 */
using System;
using System.Linq;

using AppKit;
using Foundation;
using CoreGraphics;

using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Register("BarcodeSizeComboBox")]
    public class BarcodeSizeComboBox : GenericComboBox<EBarcodeSize>
    {
        #region Constructors

        public BarcodeSizeComboBox(CGRect rect)
            : base(rect)
        {
            LocalInitialize();
        }

        public BarcodeSizeComboBox(IntPtr handle)
            : base(handle)
        {
            LocalInitialize();
        }

        [Export("initWithCoder:")]
        public BarcodeSizeComboBox(NSCoder coder)
            : base(coder)
        {
            LocalInitialize();
        }

        #endregion

        private void LocalInitialize()
        {
            WantsLayer = true;
            Layer.BorderWidth = 1;
            Layer.BorderColor = NSColor.LightGray.CGColor;
            Layer.BackgroundColor = NSColor.White.CGColor;

            // The sizes are added explicitly in this order rather than read from the enum, so the
            // list holds only these four and their order is fixed, not sorted.
            EnumerableCollection<EBarcodeSize> targetCollection = new EnumerableCollection<EBarcodeSize>();
            targetCollection.Add(EBarcodeSize.Small);
            targetCollection.Add(EBarcodeSize.Medium);
            targetCollection.Add(EBarcodeSize.Large);
            targetCollection.Add(EBarcodeSize.ExtraLarge);
            var listItems = targetCollection.ToList();

            SetDataSource(GenerateBarcodeSizeView, listItems);
        }

        private NSView GenerateBarcodeSizeView(EBarcodeSize barcodeSize)
        {
            var tb = new NSTextField();
            tb.Cell = new VerticallyCenteredTextFieldCell();
            tb.StringValue = DisplayAttributeHelper.GetDisplayName(barcodeSize) ?? "";
            tb.Editable = false;
            tb.DrawsBackground = false;
            tb.Selectable = false;
            // Setting the Aqua appearance on the label gives it the light system look whatever
            // appearance it would otherwise inherit.
            tb.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);

            return tb;
        }
    }

}
