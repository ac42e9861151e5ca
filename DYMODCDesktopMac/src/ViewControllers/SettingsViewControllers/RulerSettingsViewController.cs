/*
 * Shows the rulers-and-guides page: a title, an explanatory paragraph and two labeled toggle
 * switches. InitializeBindings turns on layer backing to paint the background, sets up the labels,
 * then binds the Show Rulers and Show Guides switches to the matching flags of
 * RulersAndGuidesViewModel. The two label fields beside the switches get vertically centered cells
 * before any text is set, because their text and styling live in those cells.
 * ReleaseDesignerOutlets disposes the six outlets.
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
using DYMO.Application.Mac.MVVM.Binding.Converters;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.Application.Mac.MVVM;

namespace DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers
{
	[Register("RulerSettingsViewController")]
	public class RulerSettingsViewController : BaseVMNoNewViewController<RulersAndGuidesViewModel>
	{
		[Outlet]
		private NSTextField _rulerSettingsLongText { get; set; }
		[Outlet]
		private NSTextField _rulersTitleTextField { get; set; }
		[Outlet]
		private NSTextField _showGuidesTextField { get; set; }
		[Outlet]
		private ToggleSwitch _showGuidesToggleSwitch { get; set; }
		[Outlet]
		private NSTextField _showRulersTextField { get; set; }
		[Outlet]
		private ToggleSwitch _showRulersToggleSwitch { get; set; }

		public RulerSettingsViewController(nint handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public RulerSettingsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public RulerSettingsViewController() : base("RulerSettingsView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		protected override void InitializeBindings()
		{
			// The view needs a backing layer before View.Layer can be given a background color.
			View.WantsLayer = true;
			View.Layer.BackgroundColor = UIColors.UIMain.CGColor;

			ConfigureTextFields();
			ConfigureBindings();
		}

		private void ConfigureTextFields()
		{
			// Replacing a cell drops the text held by the old one, so both cells are swapped here,
			// ahead of the StringValue and style assignments below.
			_showRulersTextField.Cell = new VerticallyCenteredTextFieldCell();
			_showGuidesTextField.Cell = new VerticallyCenteredTextFieldCell();

			_rulersTitleTextField.StringValue = PreferencesLoc.RulersAndGuides;
			_showRulersTextField.StringValue = PreferencesLoc.ShowRulers;
			_showGuidesTextField.StringValue = PreferencesLoc.ShowGuides;
			_rulerSettingsLongText.StringValue = PreferencesLoc.RulersAndGuidesLongText;

			_rulersTitleTextField.SetLabelStyle( NSTextFieldExtension.EStyles.Title, UIColors.UIMain );
			_showRulersTextField.SetLabelStyle( NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain );
			_showGuidesTextField.SetLabelStyle( NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain );
			_rulerSettingsLongText.SetLabelStyle( NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain );
		}

		private void ConfigureBindings()
		{
			// Each switch gets its own binding to one flag; neither uses OneWay, so both follow
			// the binding's default direction, as the lock switch does.
			Bindings.Add( Binding<bool>.Create().FromSource( ViewModel, nameof( ViewModel.ShowRulers ) )
						.ToDestination( _showRulersToggleSwitch, nameof( _showRulersToggleSwitch.Checked ) )
						.Bind() );

			Bindings.Add( Binding<bool>.Create().FromSource( ViewModel, nameof( ViewModel.ShowGuides ) )
						.ToDestination( _showGuidesToggleSwitch, nameof( _showGuidesToggleSwitch.Checked ) )
						.Bind() );
		}

		void ReleaseDesignerOutlets()
		{
			// Disposes and clears each outlet only when it is set, so repeated calls are harmless.
			if (_rulersTitleTextField != null) {
				_rulersTitleTextField.Dispose();
				_rulersTitleTextField = null;
			}

			if (_showGuidesTextField != null) {
				_showGuidesTextField.Dispose();
				_showGuidesTextField = null;
			}

			if (_showGuidesToggleSwitch != null) {
				_showGuidesToggleSwitch.Dispose();
				_showGuidesToggleSwitch = null;
			}

			if (_showRulersTextField != null) {
				_showRulersTextField.Dispose();
				_showRulersTextField = null;
			}

			if (_showRulersToggleSwitch != null) {
				_showRulersToggleSwitch.Dispose();
				_showRulersToggleSwitch = null;
			}

			if (_rulerSettingsLongText != null) {
				_rulerSettingsLongText.Dispose();
				_rulerSettingsLongText = null;
			}
		}
	}
}
