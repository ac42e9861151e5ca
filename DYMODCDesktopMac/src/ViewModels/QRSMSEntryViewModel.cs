/*
 * Entry view model for SMS QR codes; it reports the SMS type and needs no setup.
 */
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.ViewModels
{
	public class QRSMSEntryViewModel : BaseQRVM
	{
		public override EQRCodeType QRCodeType
		{
			get { return EQRCodeType.SMS; }
		}

		public override void Initialize()
		{
			//nothing to do
		}
	}
}
