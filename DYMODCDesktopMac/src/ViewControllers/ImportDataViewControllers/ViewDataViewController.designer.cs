using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.ImportDataViewControllers
{
    [Register("ViewDataViewController")]
    partial class ViewDataViewController
    {
        [Outlet]
        AppKit.NSButton _closeButton { get; set; }

        [Outlet]
        AppKit.NSView _mainView { get; set; }

        [Outlet]
        AppKit.NSTableView _tableView { get; set; }

        [Outlet]
        AppKit.NSTextField _viewDataTitle { get; set; }

        [Outlet]
        AppKit.NSTextField _viewImportedDataDescription { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (_closeButton != null)
            {
                _closeButton.Dispose();
                _closeButton = null;
            }

            if (_tableView != null)
            {
                _tableView.Dispose();
                _tableView = null;
            }

            if (_viewDataTitle != null)
            {
                _viewDataTitle.Dispose();
                _viewDataTitle = null;
            }

            if (_viewImportedDataDescription != null)
            {
                _viewImportedDataDescription.Dispose();
                _viewImportedDataDescription = null;
            }

            if (_mainView != null)
            {
                _mainView.Dispose();
                _mainView = null;
            }
        }
    }
}
