/*
 * Entry view model for email QR codes; it reports the Email type and needs no setup.
 */
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.ViewModels
{
	public class QREmailEntryViewModel : BaseQRVM
	{
		public override EQRCodeType QRCodeType
		{
			get { return EQRCodeType.Email; }
		}

		public override void Initialize()
		{
			//nothing to do
		}
	}
}
