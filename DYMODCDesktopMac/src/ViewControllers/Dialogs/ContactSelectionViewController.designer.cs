using Foundation;
using System.CodeDom.Compiler;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
	partial class ContactSelectionViewController
	{
		[Outlet]
		AppKit.NSTableColumn _addressColumn { get; set; }

		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOButton _cancelButton { get; set; }


		[Outlet]
		AppKit.NSTableColumn _emailColumn { get; set; }


		[Outlet]
		AppKit.NSTableColumn _fullAddressColumn { get; set; }


		[Outlet]
		AppKit.NSView _gettingContactsView { get; set; }


		[Outlet]
		AppKit.NSTextField _gettingsContactsTextField { get; set; }


		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOButton _importButton { get; set; }

		[Outlet]
		AppKit.NSView _mainView { get; set; }


		[Outlet]
		AppKit.NSTableColumn _nameColumn { get; set; }


		[Outlet]
		AppKit.NSTableColumn _phoneColumn { get; set; }


		[Outlet]
		AppKit.NSProgressIndicator _progressIndicator { get; set; }


		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOTextField _searchTextField { get; set; }


		[Outlet]
		DYMO.DCDesktop.Mac.CustomControls.DYMOCheckBox _selectAllCheckBox { get; set; }


		[Outlet]
		AppKit.NSTextField _selectTextField { get; set; }


		[Outlet]
		AppKit.NSTableView _tableView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_addressColumn != null) {
				_addressColumn.Dispose ();
				_addressColumn = null;
			}

			if (_cancelButton != null) {
				_cancelButton.Dispose ();
				_cancelButton = null;
			}

			if (_emailColumn != null) {
				_emailColumn.Dispose ();
				_emailColumn = null;
			}

			if (_fullAddressColumn != null) {
				_fullAddressColumn.Dispose ();
				_fullAddressColumn = null;
			}

			if (_gettingContactsView != null) {
				_gettingContactsView.Dispose ();
				_gettingContactsView = null;
			}

			if (_gettingsContactsTextField != null) {
				_gettingsContactsTextField.Dispose ();
				_gettingsContactsTextField = null;
			}

			if (_importButton != null) {
				_importButton.Dispose ();
				_importButton = null;
			}

			if (_mainView != null) {
				_mainView.Dispose ();
				_mainView = null;
			}

			if (_nameColumn != null) {
				_nameColumn.Dispose ();
				_nameColumn = null;
			}

			if (_phoneColumn != null) {
				_phoneColumn.Dispose ();
				_phoneColumn = null;
			}

			if (_progressIndicator != null) {
				_progressIndicator.Dispose ();
				_progressIndicator = null;
			}

			if (_searchTextField != null) {
				_searchTextField.Dispose ();
				_searchTextField = null;
			}

			if (_selectTextField != null) {
				_selectTextField.Dispose ();
				_selectTextField = null;
			}

			if (_tableView != null) {
				_tableView.Dispose ();
				_tableView = null;
			}

			if (_selectAllCheckBox != null) {
				_selectAllCheckBox.Dispose ();
				_selectAllCheckBox = null;
			}
		}
	}
}
