using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.Shared
{
    [Register("BorderEditingViewController")]
    partial class BorderEditingViewController
    {
        [Outlet]
        FormattedBorderWidthComboBox _borderWidthComboBox { get; set; }

        [Outlet]
        DYMO.DCDesktop.Mac.CustomControls.ColorSelectionControl _colorSelectionControl { get; set; }

        [Outlet]
        DYMO.DCDesktop.Mac.CustomControls.DashPatternComboBox _dashPatternComboBox { get; set; }

        [Outlet]
        AppKit.NSView _layoutView { get; set; }

        [Outlet]
        AppKit.NSTextField _showBorderTextField { get; set; }

        [Outlet]
        DYMO.DCDesktop.Mac.CustomControls.ToggleSwitch _showBorderToggleSwitch { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (_borderWidthComboBox != null)
            {
                _borderWidthComboBox.Dispose();
                _borderWidthComboBox = null;
            }

            if (_colorSelectionControl != null)
            {
                _colorSelectionControl.Dispose();
                _colorSelectionControl = null;
            }

            if (_dashPatternComboBox != null)
            {
                _dashPatternComboBox.Dispose();
                _dashPatternComboBox = null;
            }

            if (_showBorderTextField != null)
            {
                _showBorderTextField.Dispose();
                _showBorderTextField = null;
            }

            if (_showBorderToggleSwitch != null)
            {
                _showBorderToggleSwitch.Dispose();
                _showBorderToggleSwitch = null;
            }

            if (_layoutView != null)
            {
                _layoutView.Dispose();
                _layoutView = null;
            }
        }
    }
}
