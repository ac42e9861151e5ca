/*
 * Entry view model for contact-card QR codes; it reports the VCard type, and its Initialize does
 * nothing.
 */
using DYMO.CrossPlatform.Services;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.ViewModels
{
	public class QRVCardEntryViewModel : BaseQRVM
	{
		public override EQRCodeType QRCodeType
		{
			get { return EQRCodeType.VCard; }
		}

		public override void Initialize()
		{
			//nothing to do
		}
	}
}
