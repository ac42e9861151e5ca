#pragma warning disable 1591

using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.NewLabelViewControllers
{
	[Register ("TemplateSelectionViewController")]
	partial class TemplateSelectionViewController
	{
		[Outlet]
		AppKit.NSBox _labelApplicationsBox { get; set; }

		[Outlet]
		AppKit.NSCollectionView _labelApplicationsCollectionView { get; set; }

		[Outlet]
		AppKit.NSTextField _selectedApplicationTextField { get; set; }

		[Outlet]
		AppKit.NSCollectionView _templatesCollectionView { get; set; }

		[Outlet]
		AppKit.NSTextField _templatesTitleTextField { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (_templatesTitleTextField != null) {
				_templatesTitleTextField.Dispose ();
				_templatesTitleTextField = null;
			}

			if (_labelApplicationsBox != null) {
				_labelApplicationsBox.Dispose ();
				_labelApplicationsBox = null;
			}

			if (_labelApplicationsCollectionView != null) {
				_labelApplicationsCollectionView.Dispose ();
				_labelApplicationsCollectionView = null;
			}

			if (_selectedApplicationTextField != null) {
				_selectedApplicationTextField.Dispose ();
				_selectedApplicationTextField = null;
			}

			if (_templatesCollectionView != null) {
				_templatesCollectionView.Dispose ();
				_templatesCollectionView = null;
			}
		}
	}
}
