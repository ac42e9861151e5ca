using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.Shared
{
    [Register("MarginEditingViewController")]
    partial class MarginEditingViewController
    {
        [Outlet]
        AppKit.NSTextField _bottomLabel { get; set; }

        [Outlet]
        AppKit.NSTextField _bottomMarginTextField { get; set; }

        [Outlet]
        AppKit.NSTextField _leftLabel { get; set; }

        [Outlet]
        AppKit.NSTextField _leftMarginTextField { get; set; }

        [Outlet]
        AppKit.NSTextField _rightLabel { get; set; }

        [Outlet]
        AppKit.NSTextField _rightMarginTextField { get; set; }

        [Outlet]
        AppKit.NSTextField _setMarginsTextField { get; set; }

        [Outlet]
        DYMO.DCDesktop.Mac.CustomControls.ToggleSwitch _showMarginsToggleSwitch { get; set; }

        [Outlet]
        AppKit.NSTextField _topLabel { get; set; }

        [Outlet]
        AppKit.NSTextField _topMarginTextField { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (_showMarginsToggleSwitch != null)
            {
                _showMarginsToggleSwitch.Dispose();
                _showMarginsToggleSwitch = null;
            }

            if (_bottomLabel != null)
            {
                _bottomLabel.Dispose();
                _bottomLabel = null;
            }

            if (_bottomMarginTextField != null)
            {
                _bottomMarginTextField.Dispose();
                _bottomMarginTextField = null;
            }

            if (_leftLabel != null)
            {
                _leftLabel.Dispose();
                _leftLabel = null;
            }

            if (_leftMarginTextField != null)
            {
                _leftMarginTextField.Dispose();
                _leftMarginTextField = null;
            }

            if (_rightLabel != null)
            {
                _rightLabel.Dispose();
                _rightLabel = null;
            }

            if (_rightMarginTextField != null)
            {
                _rightMarginTextField.Dispose();
                _rightMarginTextField = null;
            }

            if (_setMarginsTextField != null)
            {
                _setMarginsTextField.Dispose();
                _setMarginsTextField = null;
            }

            if (_topLabel != null)
            {
                _topLabel.Dispose();
                _topLabel = null;
            }

            if (_topMarginTextField != null)
            {
                _topMarginTextField.Dispose();
                _topMarginTextField = null;
            }
        }
    }
}
