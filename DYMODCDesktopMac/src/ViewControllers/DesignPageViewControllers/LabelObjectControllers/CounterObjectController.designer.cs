using Foundation;
using System.CodeDom.Compiler;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{
	partial class CounterObjectController
	{
		[Outlet]
		AppKit.NSView _borderEditingViewController { get; set; }

		[Outlet]
		AppKit.NSStackView _counterOptionsStackView { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.Styles.TitleTextField _counterTitle { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.ExpanderControl _formatExpander { get; set; }

		[Outlet]
		AppKit.NSTextField _incrementLabel { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOTextField _incrementTextField { get; set; }

		[Outlet]
		AppKit.NSStackView _layoutContainerStackView { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.ExpanderControl _layoutExpander { get; set; }

		[Outlet]
		AppKit.NSTextField _leadingZerosLabel { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.ToggleSwitch _leadingZerosToggleSwitch { get; set; }

		[Outlet]
		AppKit.NSView _numberOfDigitsView { get; set; }

		[Outlet]
		AppKit.NSTextField _numDigitsLabel { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOTextField _numDigitsTextField { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.ExpanderControl _optionsExpander { get; set; }

		[Outlet]
		AppKit.NSLayoutConstraint _prefixHeightConst { get; set; }

		[Outlet]
		AppKit.NSTextField _prefixLabel { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOTextField _prefixTextField { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.ToggleSwitch _prefixToggleSwitch { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.RotationSegmentedControl _rotationSegmentControl { get; set; }

		[Outlet]
		AppKit.NSTextField _startNumberLabel { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOTextField _startNumberTextField { get; set; }

		[Outlet]
		AppKit.NSLayoutConstraint _suffixHeightConst { get; set; }

		[Outlet]
		AppKit.NSTextField _suffixLabel { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOTextField _suffixTextField { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.ToggleSwitch _suffixToggleSwitch { get; set; }

		[Outlet]
		AppKit.NSView _textFormatEditingViewController { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (_borderEditingViewController != null) {
				_borderEditingViewController.Dispose ();
				_borderEditingViewController = null;
			}

			if (_counterOptionsStackView != null) {
				_counterOptionsStackView.Dispose ();
				_counterOptionsStackView = null;
			}

			if (_counterTitle != null) {
				_counterTitle.Dispose ();
				_counterTitle = null;
			}

			if (_formatExpander != null) {
				_formatExpander.Dispose ();
				_formatExpander = null;
			}

			if (_incrementLabel != null) {
				_incrementLabel.Dispose ();
				_incrementLabel = null;
			}

			if (_incrementTextField != null) {
				_incrementTextField.Dispose ();
				_incrementTextField = null;
			}

			if (_layoutContainerStackView != null) {
				_layoutContainerStackView.Dispose ();
				_layoutContainerStackView = null;
			}

			if (_layoutExpander != null) {
				_layoutExpander.Dispose ();
				_layoutExpander = null;
			}

			if (_leadingZerosLabel != null) {
				_leadingZerosLabel.Dispose ();
				_leadingZerosLabel = null;
			}

			if (_leadingZerosToggleSwitch != null) {
				_leadingZerosToggleSwitch.Dispose ();
				_leadingZerosToggleSwitch = null;
			}

			if (_numberOfDigitsView != null) {
				_numberOfDigitsView.Dispose ();
				_numberOfDigitsView = null;
			}

			if (_numDigitsLabel != null) {
				_numDigitsLabel.Dispose ();
				_numDigitsLabel = null;
			}

			if (_numDigitsTextField != null) {
				_numDigitsTextField.Dispose ();
				_numDigitsTextField = null;
			}

			if (_optionsExpander != null) {
				_optionsExpander.Dispose ();
				_optionsExpander = null;
			}

			if (_prefixLabel != null) {
				_prefixLabel.Dispose ();
				_prefixLabel = null;
			}

			if (_prefixTextField != null) {
				_prefixTextField.Dispose ();
				_prefixTextField = null;
			}

			if (_prefixToggleSwitch != null) {
				_prefixToggleSwitch.Dispose ();
				_prefixToggleSwitch = null;
			}

			if (_rotationSegmentControl != null) {
				_rotationSegmentControl.Dispose ();
				_rotationSegmentControl = null;
			}

			if (_startNumberLabel != null) {
				_startNumberLabel.Dispose ();
				_startNumberLabel = null;
			}

			if (_startNumberTextField != null) {
				_startNumberTextField.Dispose ();
				_startNumberTextField = null;
			}

			if (_suffixLabel != null) {
				_suffixLabel.Dispose ();
				_suffixLabel = null;
			}

			if (_suffixTextField != null) {
				_suffixTextField.Dispose ();
				_suffixTextField = null;
			}

			if (_suffixToggleSwitch != null) {
				_suffixToggleSwitch.Dispose ();
				_suffixToggleSwitch = null;
			}

			if (_textFormatEditingViewController != null) {
				_textFormatEditingViewController.Dispose ();
				_textFormatEditingViewController = null;
			}

			if (_prefixHeightConst != null) {
				_prefixHeightConst.Dispose ();
				_prefixHeightConst = null;
			}

			if (_suffixHeightConst != null) {
				_suffixHeightConst.Dispose ();
				_suffixHeightConst = null;
			}
		}
	}
}
