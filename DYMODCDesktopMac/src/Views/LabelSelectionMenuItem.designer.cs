#pragma warning disable 1591

namespace DYMO.DCDesktop.Mac.Views
{
	partial class LabelSelectionMenuItem
	{
		/// <summary>
		/// Gets or sets the color scheme height constraint.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSLayoutConstraint _colorSchemeHeightConstraint { get; set; }

		/// <summary>
		/// Gets or sets the color schemes collection view.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSCollectionView _colorSchemesCollectionView { get; set; }

		/// <summary>
		/// Gets or sets the color title text field.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSTextField _colorTitleTextField { get; set; }

		/// <summary>
		/// Gets or sets the details cancel button.
		/// </summary>
		[global::Foundation.OutletAttribute]
		DYMO.DCDesktop.Mac.CustomControls.DYMOButton _detailsCancelButton { get; set; }

		/// <summary>
		/// Gets or sets the details label details field.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSTextField _detailsLabelDetailsField { get; set; }

		/// <summary>
		/// Gets or sets the details label name field.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSTextField _detailsLabelNameField { get; set; }

		/// <summary>
		/// Gets or sets the details label viewer control.
		/// </summary>
		[global::Foundation.OutletAttribute]
		DYMO.DCDesktop.Mac.CustomControls.LabelViewerControl _detailsLabelViewerControl { get; set; }

		/// <summary>
		/// Gets or sets the details ok button.
		/// </summary>
		[global::Foundation.OutletAttribute]
		DYMO.DCDesktop.Mac.CustomControls.DYMOButton _detailsOKButton { get; set; }

		/// <summary>
		/// Gets or sets the details view.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSView _detailsView { get; set; }

		/// <summary>
		/// Gets or sets the horizontal radio button.
		/// </summary>
		[global::Foundation.OutletAttribute]
		DYMO.DCDesktop.Mac.CustomControls.DYMORadioButton _horizontalRadioButton { get; set; }

		/// <summary>
		/// Gets or sets the label collection view.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSCollectionView _labelCollectionView { get; set; }

		/// <summary>
		/// Gets or sets the main view.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSView _mainView { get; set; }

		/// <summary>
		/// Gets or sets the materials stack view.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSStackView _materialsStackView { get; set; }

		/// <summary>
		/// Gets or sets the material title text field.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSTextField _materialTitleTextField { get; set; }

		/// <summary>
		/// Gets or sets the no results stack view.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSStackView _noResultsStackView { get; set; }

		/// <summary>
		/// Gets or sets the no results text field.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSTextField _noResultsTextField { get; set; }

		/// <summary>
		/// Gets or sets the orientation height constraint.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSLayoutConstraint _orientationHeightConstraint { get; set; }

		/// <summary>
		/// Gets or sets the orientation line.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSBox _orientationLine { get; set; }

		/// <summary>
		/// Gets or sets the orientation text field.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSTextField _orientationTextField { get; set; }

		/// <summary>
		/// Gets or sets the roll status control.
		/// </summary>
		[global::Foundation.OutletAttribute]
		DYMO.DCDesktop.Mac.CustomControls.RollStatusControl _rollStatusControl { get; set; }

		/// <summary>
		/// Gets or sets the search criteria text field.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSTextField _searchCriteriaTextField { get; set; }

		/// <summary>
		/// Gets or sets the search text field.
		/// </summary>
		[global::Foundation.OutletAttribute]
		AppKit.NSTextField _searchTextField { get; set; }

		/// <summary>
		/// Gets or sets the vertical radio button.
		/// </summary>
		[global::Foundation.OutletAttribute]
		DYMO.DCDesktop.Mac.CustomControls.DYMORadioButton _verticalRadioButton { get; set; }

		[global::Foundation.ActionAttribute("detailsCancelActivated:")]
		partial void detailsCancelActivated(Foundation.NSObject sender);

		[global::Foundation.ActionAttribute("detailsOKActivated:")]
		partial void detailsOKActivated(Foundation.NSObject sender);

		void ReleaseDesignerOutlets()
		{
			if (_colorSchemeHeightConstraint != null) {
				_colorSchemeHeightConstraint.Dispose ();
				_colorSchemeHeightConstraint = null;
			}

			if (_colorSchemesCollectionView != null) {
				_colorSchemesCollectionView.Dispose ();
				_colorSchemesCollectionView = null;
			}

			if (_colorTitleTextField != null) {
				_colorTitleTextField.Dispose ();
				_colorTitleTextField = null;
			}

			if (_detailsCancelButton != null) {
				_detailsCancelButton.Dispose ();
				_detailsCancelButton = null;
			}

			if (_detailsLabelDetailsField != null) {
				_detailsLabelDetailsField.Dispose ();
				_detailsLabelDetailsField = null;
			}

			if (_detailsLabelNameField != null) {
				_detailsLabelNameField.Dispose ();
				_detailsLabelNameField = null;
			}

			if (_detailsLabelViewerControl != null) {
				_detailsLabelViewerControl.Dispose ();
				_detailsLabelViewerControl = null;
			}

			if (_detailsOKButton != null) {
				_detailsOKButton.Dispose ();
				_detailsOKButton = null;
			}

			if (_detailsView != null) {
				_detailsView.Dispose ();
				_detailsView = null;
			}

			if (_horizontalRadioButton != null) {
				_horizontalRadioButton.Dispose ();
				_horizontalRadioButton = null;
			}

			if (_labelCollectionView != null) {
				_labelCollectionView.Dispose ();
				_labelCollectionView = null;
			}

			if (_mainView != null) {
				_mainView.Dispose ();
				_mainView = null;
			}

			if (_materialsStackView != null) {
				_materialsStackView.Dispose ();
				_materialsStackView = null;
			}

			if (_materialTitleTextField != null) {
				_materialTitleTextField.Dispose ();
				_materialTitleTextField = null;
			}

			if (_noResultsStackView != null) {
				_noResultsStackView.Dispose ();
				_noResultsStackView = null;
			}

			if (_noResultsTextField != null) {
				_noResultsTextField.Dispose ();
				_noResultsTextField = null;
			}

			if (_orientationHeightConstraint != null) {
				_orientationHeightConstraint.Dispose ();
				_orientationHeightConstraint = null;
			}

			if (_orientationLine != null) {
				_orientationLine.Dispose ();
				_orientationLine = null;
			}

			if (_orientationTextField != null) {
				_orientationTextField.Dispose ();
				_orientationTextField = null;
			}

			if (_searchCriteriaTextField != null) {
				_searchCriteriaTextField.Dispose ();
				_searchCriteriaTextField = null;
			}

			if (_rollStatusControl != null) {
				_rollStatusControl.Dispose ();
				_rollStatusControl = null;
			}

			if (_searchTextField != null) {
				_searchTextField.Dispose ();
				_searchTextField = null;
			}

			if (_verticalRadioButton != null) {
				_verticalRadioButton.Dispose ();
				_verticalRadioButton = null;
			}
		}
	}
}
#pragma warning restore 1591
