/*
 * Entry view model for phone QR codes; it reports the Phone type and needs no setup.
 */
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.ViewModels
{
	public class QRPhoneEntryViewModel : BaseQRVM
	{
		public override EQRCodeType QRCodeType
		{
			get { return EQRCodeType.Phone; }
		}

		public override void Initialize()
		{
			//nothing to do
		}
	}
}
