/*
 * Entry view model for web page QR codes; it reports the WebPage type and needs no setup.
 */
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.ViewModels
{
	public class QRWebPageEntryViewModel : BaseQRVM
	{
		public override EQRCodeType QRCodeType
		{
			get { return EQRCodeType.WebPage; }
		}

		public override void Initialize()
		{
			//nothing to do
		}
	}
}
