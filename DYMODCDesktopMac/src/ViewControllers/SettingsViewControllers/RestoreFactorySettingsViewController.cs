/*
 * Shows the restore-factory-settings page: a title, an explanatory paragraph and a restore button.
 * InitializeBindings gives the view its layer-backed background, fills and styles the text, then
 * binds the button to the view model's ResetCommand. The reset itself is therefore carried out by
 * RestoreFactorySettingsViewModel, not here. ReleaseDesignerOutlets disposes the three outlets.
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
using DYMO.DCDesktop.Mac.Styles;
using DYMO.Application.Mac.MVVM;

namespace DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers
{
	[Register("RestoreFactorySettingsViewController")]
	public class RestoreFactorySettingsViewController : BaseVMNoNewViewController<RestoreFactorySettingsViewModel>
	{
		[Outlet]
		private DYMOButton _restoreButton { get; set; }
		[Outlet]
		private NSTextField _restoreSettingsTitle { get; set; }
		[Outlet]
		private NSTextField _restoreSettingsLongText { get; set; }

		public RestoreFactorySettingsViewController(nint handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public RestoreFactorySettingsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// The nib name here is RestoreFactorySettings, without the View suffix the other settings
		/// pages use.
		/// </summary>
		public RestoreFactorySettingsViewController() : base("RestoreFactorySettings", NSBundle.MainBundle)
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

			_restoreSettingsTitle.StringValue = PreferencesLoc.RestoreFactorySettings;
			// The button is a DYMOButton, so its caption is set through Text rather than
			// StringValue, and it gets no SetLabelStyle call.
			_restoreButton.Text = PreferencesLoc.Restore;
            _restoreSettingsLongText.StringValue = PreferencesLoc.RestoreFactorySettingsLongText;

            _restoreSettingsTitle.SetLabelStyle( NSTextFieldExtension.EStyles.Title, UIColors.UIMain );
            _restoreSettingsLongText.SetLabelStyle( NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain );
		}

		private void ConfigureBindings()
		{
			// Links a press of the button to ResetCommand; this page has no value bindings.
			Bindings.Add( CommandBinding.Create().When(_restoreButton).Execute(ViewModel.ResetCommand).Bind() );
		}

		void ReleaseDesignerOutlets()
		{
			if (_restoreButton != null) {
				_restoreButton.Dispose();
				_restoreButton = null;
			}

			if (_restoreSettingsTitle != null) {
				_restoreSettingsTitle.Dispose();
				_restoreSettingsTitle = null;
			}

			if (_restoreSettingsLongText != null) {
				_restoreSettingsLongText.Dispose();
				_restoreSettingsLongText = null;
			}
		}
	}
}
