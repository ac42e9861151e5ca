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
	[Register ("AddNetworkPrinterController")]
	partial class AddNetworkPrinterController
	{
		[Outlet]
		AppKit.NSTextField _availableTitleTextField { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOButton _cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField _changePrinterDescTextField { get; set; }

		[Outlet]
		AppKit.NSTextField _changePrinterTitleTextField { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOButton _finishedButton { get; set; }

		[Outlet]
		AppKit.NSTextField _instructionsTextField { get; set; }

		[Outlet]
		AppKit.NSView _mainView { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOButton _nextButton { get; set; }

		[Outlet]
		AppKit.NSTextField _printerNameTextField { get; set; }

		[Outlet]
		AppKit.NSCollectionView _printersCollectionView { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator _progressIndicator { get; set; }

		[Outlet]
		AppKit.NSTextField _scanningTextField { get; set; }

		[Outlet]
		AppKit.NSScrollView _scrollView { get; set; }

		[Outlet]
		AppKit.NSTextField _titleTextField { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_availableTitleTextField != null) {
				_availableTitleTextField.Dispose ();
				_availableTitleTextField = null;
			}

			if (_scanningTextField != null) {
				_scanningTextField.Dispose ();
				_scanningTextField = null;
			}

			if (_cancelButton != null) {
				_cancelButton.Dispose ();
				_cancelButton = null;
			}

			if (_changePrinterDescTextField != null) {
				_changePrinterDescTextField.Dispose ();
				_changePrinterDescTextField = null;
			}

			if (_changePrinterTitleTextField != null) {
				_changePrinterTitleTextField.Dispose ();
				_changePrinterTitleTextField = null;
			}

			if (_finishedButton != null) {
				_finishedButton.Dispose ();
				_finishedButton = null;
			}

			if (_instructionsTextField != null) {
				_instructionsTextField.Dispose ();
				_instructionsTextField = null;
			}

			if (_mainView != null) {
				_mainView.Dispose ();
				_mainView = null;
			}

			if (_nextButton != null) {
				_nextButton.Dispose ();
				_nextButton = null;
			}

			if (_printerNameTextField != null) {
				_printerNameTextField.Dispose ();
				_printerNameTextField = null;
			}

			if (_printersCollectionView != null) {
				_printersCollectionView.Dispose ();
				_printersCollectionView = null;
			}

			if (_progressIndicator != null) {
				_progressIndicator.Dispose ();
				_progressIndicator = null;
			}

			if (_scrollView != null) {
				_scrollView.Dispose ();
				_scrollView = null;
			}

			if (_titleTextField != null) {
				_titleTextField.Dispose ();
				_titleTextField = null;
			}
		}
	}
}
