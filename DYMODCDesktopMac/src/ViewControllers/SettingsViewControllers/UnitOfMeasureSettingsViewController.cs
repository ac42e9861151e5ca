/*
 * Shows the unit-of-measure page: a title, an explanatory paragraph and two radio buttons, one for
 * inches and one for millimetres. InitializeBindings gives the view a layer-backed background,
 * sets the localized titles and label styles, then binds each button's State to a bool of
 * UnitsOfMeasureViewModel through a converter. The view model supplies separate IsMetric and
 * IsEnglish flags, one per button. ReleaseDesignerOutlets disposes the four outlets.
 */
using System;

using AppKit;
using Foundation;
using CoreGraphics;

using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.Application.Mac.MVVM.Binding.Converters;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.Application.Mac.MVVM;

namespace DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers
{
	[Register("UnitOfMeasureSettingsViewController")]
	public class UnitOfMeasureSettingsViewController : BaseVMNoNewViewController<UnitsOfMeasureViewModel>
	{
		[Outlet]
		private DYMORadioButton _englishRadioButton { get; set; }
		[Outlet]
		private DYMORadioButton _metricRadioButton { get; set; }
		[Outlet]
		private NSTextField _unitOfMeasureTextField { get; set; }
		[Outlet]
		private NSTextField _unitOfMeasureLongText { get; set; }

		public UnitOfMeasureSettingsViewController(nint handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public UnitOfMeasureSettingsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public UnitOfMeasureSettingsViewController() : base("UnitOfMeasureSettingsView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		protected override void InitializeBindings()
		{
			View.WantsLayer = true;
			View.Layer.BackgroundColor = UIColors.UIMain.CGColor;

			ConfigureTextFields();
			ConfigureBindings();
		}

		private void ConfigureTextFields()
		{
            _unitOfMeasureTextField.StringValue = PreferencesLoc.UnitsOfMeasure;
            // The radio buttons show their captions through Title; only the two NSTextFields
            // receive SetLabelStyle.
            _englishRadioButton.Title = PreferencesLoc.EnglishInches;
            _metricRadioButton.Title = PreferencesLoc.MetricMM;
            _unitOfMeasureLongText.StringValue = PreferencesLoc.UnitsOfMeasureLongText;

            _unitOfMeasureTextField.SetLabelStyle( NSTextFieldExtension.EStyles.Title, UIColors.UIMain );
            _unitOfMeasureLongText.SetLabelStyle( NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain );
		}

		private void ConfigureBindings()
		{
			// One converter between NSCellStateValue and bool is built once and shared by both
			// bindings, because each button's State is a cell state while the view model exposes
			// bools.
			var stateToBoolConverter = ValueConverterFactory<NSCellStateValue>.CreateValueConverter( typeof( NSCellStateValue), typeof( bool ) );
			// Each flag has its own button binding, so the pair of selections shown comes straight
			// from IsMetric and IsEnglish as the view model sets them.
			Bindings.Add( Binding<NSCellStateValue>.Create().FromSource( ViewModel, nameof( ViewModel.IsMetric ) )
						.ToDestination( _metricRadioButton, nameof( _metricRadioButton.State ) )
						.WithConverter( stateToBoolConverter )
						.Bind() );

			Bindings.Add( Binding<NSCellStateValue>.Create().FromSource( ViewModel, nameof( ViewModel.IsEnglish ) )
						.ToDestination( _englishRadioButton, nameof( _englishRadioButton.State ) )
						.WithConverter( stateToBoolConverter )
						.Bind() );

		}

		void ReleaseDesignerOutlets()
		{
			// Each outlet is disposed and set to null only if it is present, leaving nothing for a
			// second call.
			if (_englishRadioButton != null) {
				_englishRadioButton.Dispose();
				_englishRadioButton = null;
			}

			if (_metricRadioButton != null) {
				_metricRadioButton.Dispose();
				_metricRadioButton = null;
			}

			if (_unitOfMeasureTextField != null) {
				_unitOfMeasureTextField.Dispose();
				_unitOfMeasureTextField = null;
			}

			if (_unitOfMeasureLongText != null) {
				_unitOfMeasureLongText.Dispose();
				_unitOfMeasureLongText = null;
			}
		}
	}
}
