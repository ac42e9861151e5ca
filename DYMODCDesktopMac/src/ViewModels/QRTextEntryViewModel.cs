/*
 * Entry view model for text QR codes; it reports the Text type and needs no setup.
 */
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.ViewModels
{
	public class QRTextEntryViewModel : BaseQRVM
	{
		public override EQRCodeType QRCodeType
		{
			get { return EQRCodeType.Text; }
		}

		public override void Initialize()
		{
			//nothing to do
		}
	}
}
