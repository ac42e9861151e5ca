using System;
using System.Linq;

using AppKit;
using Foundation;
using CoreGraphics;

using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	/// <summary>
	/// Combo box listing every QR code data type, in enum order (the QR code pane binds SelectedItem to LabelObject.QRDataType).
	/// </summary>
	[Register ("QRTypeComboBox")]
    public class QRTypeComboBox : GenericComboBox<EQRCodeType>
    {
        public QRTypeComboBox(CGRect rect) : base(rect)
        {
            LocalInitialize();
        }

        public QRTypeComboBox(IntPtr handle) : base(handle)
        {
            LocalInitialize();
        }

        [Export("initWithCoder:")]
        public QRTypeComboBox(NSCoder coder) : base(coder)
        {
            LocalInitialize();
        }

        private void LocalInitialize()
        {
            // Distinct: QR_DATA_TYPE_BIZCARD is another name of VCard.
            SetDataSource(GenerateQRTypeView, ((EQRCodeType[])Enum.GetValues(typeof(EQRCodeType))).Distinct().ToList());
        }

        private NSView GenerateQRTypeView(EQRCodeType qrType)
        {
            var tb = new NSTextField();
            tb.Cell = new VerticallyCenteredTextFieldCell();
            tb.StringValue = DisplayAttributeHelper.GetDisplayName(qrType) ?? "";
            tb.Editable = false;
            tb.DrawsBackground = false;
            tb.Selectable = false;
            return tb;
        }
    }
}
