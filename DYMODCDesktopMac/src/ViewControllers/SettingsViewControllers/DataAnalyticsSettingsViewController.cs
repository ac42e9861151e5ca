/*
 * Shows the data analytics preference pane: a heading, a short label next to a toggle switch, and
 * a longer explanatory message, all filled from PreferencesLoc and drawn on the UIMain background.
 * InitializeBindings does this visual setup as well as the binding, then ties the switch's Checked
 * state to the view model's AnalyticsEnabled.
 */
using System;

using Foundation;
using AppKit;

using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;



namespace DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers
{
	[Register("DataAnalyticsSettingsViewController")]
	public class DataAnalyticsSettingsViewController : BaseVMNoNewViewController<DataAnalyticsViewModel>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers.DataAnalyticsSettingsViewController"/> class.
		/// </summary>
		/// <param name="handle">Handle.</param>
		public DataAnalyticsSettingsViewController(nint handle) : base(handle)
		{
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers.DataAnalyticsSettingsViewController"/> class.
		/// </summary>
		/// <param name="coder">Coder.</param>
		[Export("initWithCoder:")]
		public DataAnalyticsSettingsViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}


		/// <summary>
		/// Loads the "DataAnalyticsSettingsView" nib from the main bundle.
		/// </summary>
		public DataAnalyticsSettingsViewController() : 
			base("DataAnalyticsSettingsView", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		/// <summary>
		/// Initializes the bindings.
		/// </summary>
		protected override void InitializeBindings()
		{
			// The view has to be layer-backed before its Layer can take a background color.
			View.WantsLayer = true;
			View.Layer.BackgroundColor = Application.Mac.Styles.UIColors.UIMain.CGColor;

			// Text fields are configured before the binding is created; the binding touches only
			// the toggle switch.
			ConfigureTextFields();

			ConfigureBindings();
		}

		void ConfigureTextFields ()
		{
			// The cell is replaced first, so the string and style set below go to the new
			// vertically centered cell rather than one that is discarded.
			_collectTextField.Cell = new VerticallyCenteredTextFieldCell ();

			_improveTitleTextField.StringValue = PreferencesLoc.ImproveProducts;

			_collectTextField.StringValue = PreferencesLoc.CollectData;

			_dataAnalyticsLongText.StringValue = PreferencesLoc.AnalyticsMessage;

			// Only the heading uses the Title style; the two body texts use SmallBody, all against
			// UIMain.
			_improveTitleTextField.SetLabelStyle (NSTextFieldExtension.EStyles.Title, UIColors.UIMain);

			_collectTextField.SetLabelStyle (NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain);

			_dataAnalyticsLongText.SetLabelStyle (NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain);

		}

		/// <summary>
		/// Configures the bindings.
		/// </summary>
		private void ConfigureBindings()
		{
			// Unlike most bindings in the design page controller, this one has no OneWay() call.
			Bindings.Add(Binding<bool>.Create()
						.FromSource(ViewModel, "AnalyticsEnabled")
						.ToDestination(_collectToggleSwitch, "Checked").Bind());
		}

		#region Designer generated outlets

		[Outlet]
		NSTextField _collectTextField { get; set; }

		[Outlet]
		ToggleSwitch _collectToggleSwitch { get; set; }

		[Outlet]
		NSTextField _dataAnalyticsLongText { get; set; }

		[Outlet]
		NSTextField _improveTitleTextField { get; set; }

		/// <summary>
		/// Disposes and clears each of the four outlets that is set; calling it again skips those
		/// already nulled.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (_collectTextField != null) {
				_collectTextField.Dispose ();
				_collectTextField = null;
			}
			if (_collectToggleSwitch != null) {
				_collectToggleSwitch.Dispose ();
				_collectToggleSwitch = null;
			}
			if (_improveTitleTextField != null) {
				_improveTitleTextField.Dispose ();
				_improveTitleTextField = null;
			}
			if (_dataAnalyticsLongText != null) {
				_dataAnalyticsLongText.Dispose ();
				_dataAnalyticsLongText = null;
			}
		}
		#endregion
	}
}
