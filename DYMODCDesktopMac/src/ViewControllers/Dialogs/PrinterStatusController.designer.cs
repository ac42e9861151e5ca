// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
	[Register ("PrinterStatusController")]
	partial class PrinterStatusController
	{
		[Outlet]
		AppKit.NSTextField _batteryChargingLabel { get; set; }

		[Outlet]
		AppKit.NSImageView _batteryImageView { get; set; }

		[Outlet]
		AppKit.NSTextField _batteryLevelLabel { get; set; }

		[Outlet]
		AppKit.NSButton _configureNetworkBtn { get; set; }

		[Outlet]
		AppKit.NSTextField _errorLabel { get; set; }

		[Outlet]
		AppKit.NSTextField _extraInfoTextField { get; set; }

		[Outlet]
		AppKit.NSBox _footerLine { get; set; }

		[Outlet]
        AppKit.NSStackView _generalErrorView { get; set; }

        [Outlet]
		AppKit.NSTextField _headerLabel { get; set; }

		[Outlet]
		AppKit.NSBox _headerLine { get; set; }

		[Outlet]
		AppKit.NSImageView _printerImage { get; set; }

		[Outlet]
		AppKit.NSTextField _printerNameTextField { get; set; }

		[Outlet]
		AppKit.NSImageView _statusImageView { get; set; }

		[Outlet]
		AppKit.NSTextField _statusTextField { get; set; }

		[Outlet]
		AppKit.NSLayoutConstraint _statusVCHeightConstraint { get; set; }

		[Outlet]
		AppKit.NSButton _userGuideButton { get; set; }

		[Outlet]
		AppKit.NSBox _verticalLineview { get; set; }

		[Outlet]
		AppKit.NSButton _xButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_batteryChargingLabel != null) {
				_batteryChargingLabel.Dispose ();
				_batteryChargingLabel = null;
			}

			if (_batteryImageView != null) {
				_batteryImageView.Dispose ();
				_batteryImageView = null;
			}

			if (_batteryLevelLabel != null) {
				_batteryLevelLabel.Dispose ();
				_batteryLevelLabel = null;
			}

			if (_configureNetworkBtn != null) {
				_configureNetworkBtn.Dispose ();
				_configureNetworkBtn = null;
			}

			if (_extraInfoTextField != null) {
				_extraInfoTextField.Dispose ();
				_extraInfoTextField = null;
			}

			if (_footerLine != null) {
				_footerLine.Dispose ();
				_footerLine = null;
			}

			if (_headerLabel != null) {
				_headerLabel.Dispose ();
				_headerLabel = null;
			}

			if (_headerLine != null) {
				_headerLine.Dispose ();
				_headerLine = null;
			}

			if (_printerImage != null) {
				_printerImage.Dispose ();
				_printerImage = null;
			}

			if (_printerNameTextField != null) {
				_printerNameTextField.Dispose ();
				_printerNameTextField = null;
			}

			if (_statusImageView != null) {
				_statusImageView.Dispose ();
				_statusImageView = null;
			}

			if (_statusTextField != null) {
				_statusTextField.Dispose ();
				_statusTextField = null;
			}

			if (_statusVCHeightConstraint != null) {
				_statusVCHeightConstraint.Dispose ();
				_statusVCHeightConstraint = null;
			}

			if (_userGuideButton != null) {
				_userGuideButton.Dispose ();
				_userGuideButton = null;
			}

			if (_verticalLineview != null) {
				_verticalLineview.Dispose ();
				_verticalLineview = null;
			}

			if (_xButton != null) {
				_xButton.Dispose ();
				_xButton = null;
			}

			if (_generalErrorView != null) {
				_generalErrorView.Dispose ();
				_generalErrorView = null;
			}

			if (_errorLabel != null) {
				_errorLabel.Dispose ();
				_errorLabel = null;
			}
		}
	}
}
