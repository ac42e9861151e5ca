/*
 * Shows the display preference pane, where the user picks a screen resolution from a combo box and
 * sees a reference square sized by the chosen value. SetControlProperties fills and styles the
 * text. It then hands the combo box the view model's AvailableDPIs, with GenerateDPIView building
 * each item's view. InitializeBindings ties ScreenDPI to the combo box selection and to both
 * dimensions of the square, so picking a resolution resizes the square.
 */
using System;

using DYMO.Application.AllPlatforms.Helpers;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.Application.Mac.MVVM.Binding.Converters;
using DYMO.DCDesktop.Mac.Styles;
using Foundation;
using AppKit;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;

namespace DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers
{
	[Register("DisplayViewController")]
	public class DisplayViewController : BaseVMNoNewViewController<DisplayViewModel>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers.DisplayViewController"/> class.
		/// </summary>
		/// <param name="handle">Handle.</param>
		public DisplayViewController(nint handle) : base(handle)
		{
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers.DisplayViewController"/> class.
		/// </summary>
		/// <param name="coder">Coder.</param>
		[Export("initWithCoder:")]
		public DisplayViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}


		/// <summary>
		/// Loads the "Display" nib from the main bundle.
		/// </summary>
		public DisplayViewController() : 
			base("Display", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		protected override void SetControlProperties()
		{
			// Layer backing is turned on before Layer is used for the background color.
			View.WantsLayer = true;
			View.Layer.BackgroundColor = UIColors.UIMain.CGColor;

			_displayTextField.StringValue = PreferencesLoc.Display;
			_displayHelpTextField.StringValue = PreferencesLoc.DisplayLongText;

			_displayTextField.SetLabelStyle(NSTextFieldExtension.EStyles.Title, UIColors.UIMain);
			_displayHelpTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain);

			// Reads ViewModel.AvailableDPIs, so the view model must already be set when this runs;
			// each float in that list becomes one row built by GenerateDPIView.
			_resolutionComboBox.SetDataSource(dpi => GenerateDPIView(dpi), ViewModel.AvailableDPIs);
		}

		/// <summary>
		/// Initializes the bindings.
		/// </summary>
		protected override void InitializeBindings()
		{
			// ScreenDPI and the combo box selection share a float value; this binding has no
			// OneWay() call.
			Bindings.Add(Binding<float>.Create()
				.FromSource(ViewModel, "ScreenDPI")
				.ToDestination(_resolutionComboBox, "SelectedItem").Bind());

			// Width and height constants both equal ScreenDPI after float-to-nfloat conversion,
			// one way only; for example, a ScreenDPI of 96 gives a 96 by 96 point square, which
			// measures one inch per side on a screen with 96 points per inch.
			Bindings.Add(Binding<nfloat>.Create()
				.FromSource(ViewModel, "ScreenDPI")
				.ToDestination(_squareWidthConstraint, "Constant")
				.WithConverter(new FloatToNFloatConverter())
				.OneWay()
				.Bind());

			Bindings.Add(Binding<nfloat>.Create()
				.FromSource(ViewModel, "ScreenDPI")
				.ToDestination(_squareHeightConstraint, "Constant")
				.WithConverter(new FloatToNFloatConverter())
				.OneWay()
				.Bind());
		}

		/// <summary>
		/// Builds a read-only, non-selectable label whose text is the dpi value formatted into the
		/// localized PixelsPerInch pattern.
		/// </summary>
		private NSView GenerateDPIView(float dpi)
		{
			var result = new NSTextField();
			// The cell is replaced before any text is set, so the attributed string goes to the
			// vertically centered cell.
			result.Cell = new VerticallyCenteredTextFieldCell();
			var text = string.Format(PreferencesLoc.PixelsPerInch, dpi);
			var attrString = new NSMutableAttributedString(text);

			result.AttributedStringValue = attrString;
			result.Editable = false;
			result.DrawsBackground = false;
			result.Selectable = false;
			// Pinned to the Aqua appearance, so row text does not follow a dark system appearance.
			result.Appearance = NSAppearance.GetAppearance(
				NSAppearance.NameAqua);
			result.SetStyle(NSTextFieldExtension.EStyles.Body);
			return result;
		}
		#region Designer generated outlets

		[Outlet]
		NSTextField _displayHelpTextField { get; set; }

		[Outlet]
		NSTextField _displayTextField { get; set; }

		[Outlet]
		ResolutionComboBox _resolutionComboBox { get; set; }

		[Outlet]
		NSLayoutConstraint _squareHeightConstraint { get; set; }

		[Outlet]
		NSLayoutConstraint _squareWidthConstraint { get; set; }

		/// <summary>
		/// Disposes and clears each of the five outlets that is set; a repeat call skips those
		/// already nulled.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (_displayHelpTextField != null) {
				_displayHelpTextField.Dispose();
				_displayHelpTextField = null;
			}
			if (_displayTextField != null) {
				_displayTextField.Dispose();
				_displayTextField = null;
			}
			if (_squareHeightConstraint != null) {
				_squareHeightConstraint.Dispose();
				_squareHeightConstraint = null;
			}
			if (_squareWidthConstraint != null) {
				_squareWidthConstraint.Dispose();
				_squareWidthConstraint = null;
			}
			if (_resolutionComboBox != null) {
				_resolutionComboBox.Dispose();
				_resolutionComboBox = null;
			}
		}
		#endregion
	}
}
