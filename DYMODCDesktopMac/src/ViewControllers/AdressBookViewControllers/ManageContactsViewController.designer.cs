using AppKit;
using DYMO.DCDesktop.Mac.CustomControls;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.AdressBookViewControllers
{
    partial class ManageContactsViewController
    {
        [Outlet]
        NSView _dymoContactsContainerView { get; set; }

        [Outlet]
        NSView _googleContactsContainerView { get; set; }

        [Outlet]
        AddressOptionsSegmentControl _optionsSegmentedControl { get; set; }

        [Outlet]
        NSView _outlookContactsContainerView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (_optionsSegmentedControl != null)
            {
                _optionsSegmentedControl.Dispose();
                _optionsSegmentedControl = null;
            }

            if (_dymoContactsContainerView != null)
            {
                _dymoContactsContainerView.Dispose();
                _dymoContactsContainerView = null;
            }

            if (_googleContactsContainerView != null)
            {
                _googleContactsContainerView.Dispose();
                _googleContactsContainerView = null;
            }

            if (_outlookContactsContainerView != null)
            {
                _outlookContactsContainerView.Dispose();
                _outlookContactsContainerView = null;
            }
        }
    }
}
