#pragma warning disable 1591

using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.NewLabelViewControllers
{
	[Register ("PaperRegionViewController")]
	partial class PaperRegionViewController
	{
		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.PaperSelectionButton _paperSelectionButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_paperSelectionButton != null) {
				_paperSelectionButton.Dispose ();
				_paperSelectionButton = null;
			}
		}
	}
}
