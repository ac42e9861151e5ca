using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.Shared
{
    [Register("PrinterRegionController")]
    partial class PrinterRegionController
    {
        [Outlet]
        DYMO.DCDesktop.Mac.Views.PrinterSelectionButton _printerSelectionButton { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (_printerSelectionButton != null)
            {
                _printerSelectionButton.Dispose();
                _printerSelectionButton = null;
            }
        }
    }
}
