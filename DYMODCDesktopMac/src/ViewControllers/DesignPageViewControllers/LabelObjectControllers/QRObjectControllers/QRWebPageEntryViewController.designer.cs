#pragma warning disable 1591

using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers.QRObjectControllers
{
	[Register ("QRWebPageEntryViewController")]
	partial class QRWebPageEntryViewController
	{
		[Outlet]
		AppKit.NSTextField _urlCharCountString { get; set; }

		[Outlet]
		AppKit.NSView _urlErrorBox { get; set; }

		[Outlet]
		AppKit.NSTextField _urlErrorLabel { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOTextField _urlTextField { get; set; }

		[Outlet]
		AppKit.NSTextField _urlTitleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_urlTitleLabel != null) {
				_urlTitleLabel.Dispose ();
				_urlTitleLabel = null;
			}

			if (_urlTextField != null) {
				_urlTextField.Dispose ();
				_urlTextField = null;
			}

			if (_urlCharCountString != null) {
				_urlCharCountString.Dispose ();
				_urlCharCountString = null;
			}

			if (_urlErrorBox != null) {
				_urlErrorBox.Dispose ();
				_urlErrorBox = null;
			}

			if (_urlErrorLabel != null) {
				_urlErrorLabel.Dispose ();
				_urlErrorLabel = null;
			}
		}
	}
}
