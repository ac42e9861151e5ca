/*
 * Shows the lock-label settings page: a title, an explanatory paragraph, a toggle switch for the
 * lock state and a line of status text. InitializeBindings paints the view background, then fills
 * and styles the text fields from PreferencesLoc, then binds the switch to the view model's Locked
 * flag and the status text to LockedMessage. The text fields must be configured before the
 * bindings are made, because the status field's cell is replaced there and the binding then writes
 * into the new cell. ReleaseDesignerOutlets disposes the four outlets.
 */
using System;

using AppKit;
using Foundation;
using CoreGraphics;

using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.Helpers;
using DYMO.DCDesktop.Mac.Views;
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
	[Register("LockLabelSettingsViewController")]
	public class LockLabelSettingsViewController : BaseVMNoNewViewController<LockLabelLayoutViewModel>
	{
		[Outlet]
		private NSTextField _lockLabelLongText { get; set; }
		[Outlet]
		private NSTextField _lockLabelTitleTextField { get; set; }
		[Outlet]
		private ToggleSwitch _lockLabelToggleSwitch { get; set; }
		[Outlet]
		private NSTextField _lockStateTextField { get; set; }

		/// <summary>
		/// Used when the native side creates the controller from an existing Objective-C object
		/// handle.
		/// </summary>
		public LockLabelSettingsViewController(nint handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public LockLabelSettingsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public LockLabelSettingsViewController() : base("LockLabelSettingsView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		protected override void InitializeBindings()
		{
			// Turning on layer backing makes View.Layer available; without it the next line would
			// have no layer to color.
			View.WantsLayer = true;
			View.Layer.BackgroundColor = UIColors.UIMain.CGColor;

			ConfigureTextFields();
			ConfigureBindings();
		}


		private void ConfigureTextFields()
		{
			// An NSTextField keeps its text in its cell, so the cell is swapped before the binding
			// writes LockedMessage; swapping it afterwards would discard the text shown.
			_lockStateTextField.Cell = new VerticallyCenteredTextFieldCell();

			_lockLabelTitleTextField.StringValue = PreferencesLoc.LockLabelLayout;
			_lockLabelLongText.StringValue = PreferencesLoc.LockLabelLayoutLongText;

			_lockLabelTitleTextField.SetLabelStyle(NSTextFieldExtension.EStyles.Title, UIColors.UIMain);
			_lockStateTextField.SetLabelStyle( NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain );
			_lockLabelLongText.SetLabelStyle( NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain);
		}

		private void ConfigureBindings()
		{
			// There is no OneWay call here, unlike the status binding below, so the switch uses
			// the binding's default direction for Locked.
			Bindings.Add( Binding<bool>.Create().FromSource( ViewModel, nameof( ViewModel.Locked ) )
						.ToDestination( _lockLabelToggleSwitch, nameof( _lockLabelToggleSwitch.Checked ) )
						.Bind() );

			Bindings.Add( Binding<string>.Create().FromSource( ViewModel, nameof( ViewModel.LockedMessage ) )
						.ToDestination( _lockStateTextField, nameof( _lockStateTextField.StringValue ) )
						.OneWay()
						.Bind() );
		}

		void ReleaseDesignerOutlets()
		{
			if (_lockLabelTitleTextField != null) {
				_lockLabelTitleTextField.Dispose();
				_lockLabelTitleTextField = null;
			}

			if (_lockLabelToggleSwitch != null) {
				_lockLabelToggleSwitch.Dispose();
				_lockLabelToggleSwitch = null;
			}

			if (_lockStateTextField != null) {
				_lockStateTextField.Dispose();
				_lockStateTextField = null;
			}

			if (_lockLabelLongText != null) {
				_lockLabelLongText.Dispose();
				_lockLabelLongText = null;
			}
		}
	}
}
