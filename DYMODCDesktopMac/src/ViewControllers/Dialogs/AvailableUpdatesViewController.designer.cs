using Foundation;
using System.CodeDom.Compiler;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
	partial class AvailableUpdatesViewController
	{
		[Outlet]
		AppKit.NSButton _learnmoreButton { get; set; }


		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOButton _remindLaterButton { get; set; }


		[Outlet]
		AppKit.NSTextField _titleLabel { get; set; }


		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOButton _updateButton { get; set; }


		[Outlet]
		AppKit.NSTextField _versionLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_remindLaterButton != null) {
				_remindLaterButton.Dispose ();
				_remindLaterButton = null;
			}

			if (_titleLabel != null) {
				_titleLabel.Dispose ();
				_titleLabel = null;
			}

			if (_updateButton != null) {
				_updateButton.Dispose ();
				_updateButton = null;
			}

			if (_versionLabel != null) {
				_versionLabel.Dispose ();
				_versionLabel = null;
			}

			if (_learnmoreButton != null) {
				_learnmoreButton.Dispose ();
				_learnmoreButton = null;
			}
		}
	}
}
