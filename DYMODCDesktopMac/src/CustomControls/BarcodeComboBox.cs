/*
 * Fills a combo box with every barcode type except PostNetCustom, sorted, and shows each entry as
 * a read-only text label with the type's display name. All three constructors run the same
 * initialization. It styles the control's layer and passes the item list and the view factory to
 * the base class's SetDataSource.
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
	[Register ("BarcodeComboBox")]
    public class BarcodeComboBox : GenericComboBox<EBarcodeType>
    {
        #region Constructors

        public BarcodeComboBox(CGRect rect)
            : base(rect)
        {
            LocalInitialize();
        }

        public BarcodeComboBox(IntPtr handle)
            : base(handle)
        {
            LocalInitialize();
        }

        [Export("initWithCoder:")]
        public BarcodeComboBox(NSCoder coder)
            : base(coder)
        {
            LocalInitialize();
        }

        #endregion

        private void LocalInitialize()
        {
            // WantsLayer must be set first so that Layer exists for the border and background
            // settings below.
            WantsLayer = true;
            Layer.BorderWidth = 1;
            Layer.BorderColor = NSColor.LightGray.CGColor;
            Layer.BackgroundColor = NSColor.White.CGColor;

            var enumList = (EBarcodeType[])Enum.GetValues(typeof(EBarcodeType));
            var listItems = enumList.OfType<EBarcodeType>().Where(p => p != EBarcodeType.PostNetCustom).ToList();
            // Sort uses the default enum ordering, which compares the underlying numeric values,
            // not the display names.
            listItems.Sort();

            SetDataSource(GenerateBarcodeTypeView, listItems);              
        }

        private NSView GenerateBarcodeTypeView(EBarcodeType barcodeType)
        {
            var tb = new NSTextField();
            tb.Cell = new VerticallyCenteredTextFieldCell();
            // A null display name becomes an empty label rather than a null string value.
            tb.StringValue = DisplayAttributeHelper.GetDisplayName(barcodeType) ?? "";
            tb.Editable = false;
            tb.DrawsBackground = false;
            tb.Selectable = false;
            tb.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);

            return tb;
        }

    }
}
