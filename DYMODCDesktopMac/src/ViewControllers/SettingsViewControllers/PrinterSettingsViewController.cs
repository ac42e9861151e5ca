/*
 * Shows the printer settings page: labels for copies, mirror, collate and print quality, a copies
 * up-down control, two toggle switches and a print-quality combo box. InitializeBindings gives the
 * view a layer-backed background, sets every label's localized text and style, then configures the
 * controls and binds them to PrinterSettingsViewModel. NumCopies, Mirror, Collate and PrintQuality
 * each get one binding with no OneWay call. The copies range and the combo box items are set up
 * just before their bindings, so they already exist when the view-model values are first applied.
 * ReleaseDesignerOutlets disposes all ten outlets and clears their references.
 */
using System;

using AppKit;
using Foundation;
using CoreGraphics;

using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.Views;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.Application.Mac.MVVM;
using DYMO.Application.Mac.MVVM.Binding.Converters;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.CustomControls;

namespace DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers
{
	[Register("PrinterSettingsViewController")]
	public class PrinterSettingsViewController : BaseVMNoNewViewController<PrinterSettingsViewModel>
	{
		[Outlet]
		private NSTextField _collateTextField { get; set; }
		[Outlet]
		private ToggleSwitch _collateToggleSwitch { get; set; }
		[Outlet]
		private NSTextField _copiesTextField { get; set; }
		[Outlet]
		private IntegerUpDown _copiesUpDown { get; set; }
		[Outlet]
		private NSTextField _mirrorTextField { get; set; }
		[Outlet]
		private ToggleSwitch _mirrorToggleSwitch { get; set; }
		[Outlet]
		private StringComboBox _pqComboBox { get; set; }
		[Outlet]
		private NSTextField _pqTextField { get; set; }
		[Outlet]
		private NSTextField _printSettingsLongTextField { get; set; }
		[Outlet]
		private NSTextField _printSettingsTextField { get; set; }

		public PrinterSettingsViewController(nint handle) : base(handle)
		{
			Initialize();
		}

		/// <summary>
		/// Exported as initWithCoder: so the controller can be built when its nib or storyboard is
		/// unarchived.
		/// </summary>
		[Export("initWithCoder:")]
		public PrinterSettingsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public PrinterSettingsViewController() : base("PrinterSettingsView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		protected override void InitializeBindings()
		{
			// WantsLayer must be set first; it gives the view a backing layer whose background
			// color is then set.
			View.WantsLayer = true;
			View.Layer.BackgroundColor = UIColors.UIMain.CGColor;

			ConfigureTextFields();
			ConfigureBindings();
		}

		private void ConfigureTextFields()
		{
			_printSettingsTextField.StringValue = PreferencesLoc.PrinterSettings;
			_copiesTextField.StringValue = PreferencesLoc.Copies;
			_mirrorTextField.StringValue = PreferencesLoc.Mirror;
			_collateTextField.StringValue = PreferencesLoc.Collate;
			_pqTextField.StringValue = PreferencesLoc.PrintQuality;
			_printSettingsLongTextField.StringValue = PreferencesLoc.PrinterSettingsLongText;

			// No color argument is passed here, while the other settings pages pass
			// UIColors.UIMain.
			_printSettingsTextField.SetLabelStyle( NSTextFieldExtension.EStyles.Title );
			_copiesTextField.SetLabelStyle( NSTextFieldExtension.EStyles.Body );
			_mirrorTextField.SetLabelStyle( NSTextFieldExtension.EStyles.Body );
			_collateTextField.SetLabelStyle( NSTextFieldExtension.EStyles.Body );
			_pqTextField.SetLabelStyle( NSTextFieldExtension.EStyles.Body );
			_printSettingsLongTextField.SetLabelStyle( NSTextFieldExtension.EStyles.SmallBody );
		}

		private void ConfigureBindings()
		{
			// The range 1 to 99 is set before the binding, so it is already in place when
			// NumCopies is first pushed into the control.
			_copiesUpDown.MinValue = 1;
			_copiesUpDown.MaxValue = 99;

			Bindings.Add( Binding<int>.Create().FromSource( ViewModel, nameof( ViewModel.NumCopies ) )
						.ToDestination( _copiesUpDown, nameof( _copiesUpDown.Value ) )
						.Bind() );

			Bindings.Add( Binding<bool>.Create().FromSource( ViewModel, nameof( ViewModel.Mirror ) )
						.ToDestination( _mirrorToggleSwitch, nameof( _mirrorToggleSwitch.Checked ) )
						.Bind() );

			Bindings.Add( Binding<bool>.Create().FromSource( ViewModel, nameof( ViewModel.Collate ) )
						.ToDestination( _collateToggleSwitch, nameof( _collateToggleSwitch.Checked ) )
						.Bind() );

			// The combo box gets its item list and is refreshed before the SelectedItem binding,
			// so the list is populated when PrintQuality is first written to it.
			_pqComboBox.Items = ViewModel.PrintQualities;
			_pqComboBox.RefreshComboBox();
			Bindings.Add( Binding<string>.Create().FromSource( ViewModel, nameof( ViewModel.PrintQuality ) )
						.ToDestination( _pqComboBox, nameof( _pqComboBox.SelectedItem ) )
						.Bind() );
		}

		void ReleaseDesignerOutlets()
		{
			// Each outlet is disposed only if it is set and is then nulled, so a second call finds
			// nothing left to release.
			if (_collateTextField != null) {
				_collateTextField.Dispose();
				_collateTextField = null;
			}

			if (_collateToggleSwitch != null) {
				_collateToggleSwitch.Dispose();
				_collateToggleSwitch = null;
			}

			if (_copiesTextField != null) {
				_copiesTextField.Dispose();
				_copiesTextField = null;
			}

			if (_copiesUpDown != null) {
				_copiesUpDown.Dispose();
				_copiesUpDown = null;
			}

			if (_mirrorTextField != null) {
				_mirrorTextField.Dispose();
				_mirrorTextField = null;
			}

			if (_mirrorToggleSwitch != null) {
				_mirrorToggleSwitch.Dispose();
				_mirrorToggleSwitch = null;
			}

			if (_pqComboBox != null) {
				_pqComboBox.Dispose();
				_pqComboBox = null;
			}

			if (_pqTextField != null) {
				_pqTextField.Dispose();
				_pqTextField = null;
			}

			if (_printSettingsTextField != null) {
				_printSettingsTextField.Dispose();
				_printSettingsTextField = null;
			}

			if (_printSettingsLongTextField != null) {
				_printSettingsLongTextField.Dispose();
				_printSettingsLongTextField = null;
			}
		}
	}
}
