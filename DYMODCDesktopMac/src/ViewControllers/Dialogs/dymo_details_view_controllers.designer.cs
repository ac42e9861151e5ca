// WARNING
//
// This file has been generated automatically by Xamarin Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
	[Register ("UpdateDetailsViewController")]
	partial class UpdateDetailsViewController
	{
		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOButton _downloadButton { get; set; }

		[Outlet]
		AppKit.NSTextField _downloadMessageLabel { get; set; }

		[Outlet]
		AppKit.NSTextField _messageLabel { get; set; }

		[Outlet]
		AppKit.NSTextField _newVersionLabel { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOButton _remindmeButton { get; set; }

		[Outlet]
		AppKit.NSTextField _updateNameLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_updateNameLabel != null) {
				_updateNameLabel.Dispose ();
				_updateNameLabel = null;
			}

			if (_newVersionLabel != null) {
				_newVersionLabel.Dispose ();
				_newVersionLabel = null;
			}

			if (_messageLabel != null) {
				_messageLabel.Dispose ();
				_messageLabel = null;
			}

			if (_downloadMessageLabel != null) {
				_downloadMessageLabel.Dispose ();
				_downloadMessageLabel = null;
			}

			if (_remindmeButton != null) {
				_remindmeButton.Dispose ();
				_remindmeButton = null;
			}

			if (_downloadButton != null) {
				_downloadButton.Dispose ();
				_downloadButton = null;
			}
		}
	}

	[Register ("DownloadUpdateViewController")]
	partial class DownloadUpdateViewController
	{
		[Outlet]
		AppKit.NSTextField _downloadProgressLabel { get; set; }

		[Outlet]
		AppKit.NSTextField _downloadTextLabel { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOSpinner _dymoSpinnerView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_downloadProgressLabel != null) {
				_downloadProgressLabel.Dispose ();
				_downloadProgressLabel = null;
			}

			if (_downloadTextLabel != null) {
				_downloadTextLabel.Dispose ();
				_downloadTextLabel = null;
			}

			if (_dymoSpinnerView != null) {
				_dymoSpinnerView.Dispose ();
				_dymoSpinnerView = null;
			}
		}
	}
}
