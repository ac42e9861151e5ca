/*
 * Shows two toggle switches with localized labels, one for client mode and one for access-point
 * mode, in a printer status dialog. The view model's ConfigEnabled flag enables or disables both
 * switches together. Each switch's Checked state feeds its own view-model property, IsClientModeOn
 * or IsAPModeOn.
 */
using System;
using AppKit;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs.PrinterStatus
{
    [Register("LWWStatusController")]
    public class LWWStatusController : BaseVMNoNewViewController<LWWStatusViewModel>
    {
        public LWWStatusController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public LWWStatusController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public LWWStatusController()
            : base("LWWStatus", NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

	    protected override void SetControlProperties()
	    {
			_clientTextField.StringValue = Resources.Localization.PrinterStatusLoc.Client;
	        // Both labels share the SmallBody style, with TextColor text on the UIMain background.
	        _clientTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);

	        _apTextField.StringValue = Resources.Localization.PrinterStatusLoc.TurnOnAP;
	        _apTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);
        }

	    protected override void InitializeBindings()
	    {
			// ConfigEnabled drives only the switches' Enabled state and is bound OneWay, so
			// nothing in this view writes it back.
			Bindings.Add(Binding<bool>.Create()
				.FromSource(ViewModel, "ConfigEnabled")
				.ToDestination(_clientToggleSwitch, "Enabled")
				.OneWay()
				.Bind());

		    Bindings.Add(Binding<bool>.Create()
			    .FromSource(ViewModel, "ConfigEnabled")
			    .ToDestination(_apToggleSwitch, "Enabled")
			    .OneWay()
			    .Bind());

		    // These two bindings run from switch to view model, the reverse of the two above. No
		    // direction option is given, so they use the binding's default direction.
		    Bindings.Add(Binding<bool>.Create()
			    .FromSource(_clientToggleSwitch, "Checked")
			    .ToDestination(ViewModel, "IsClientModeOn")
			    .Bind());

		    Bindings.Add(Binding<bool>.Create()
			    .FromSource(_apToggleSwitch, "Checked")
			    .ToDestination(ViewModel, "IsAPModeOn")
			    .Bind());
	    }

		[Outlet]
		private NSTextField _apTextField { get; set; }

		[Outlet]
		private ToggleSwitch _apToggleSwitch { get; set; }

		[Outlet]
		private NSTextField _clientTextField { get; set; }

		[Outlet]
		private ToggleSwitch _clientToggleSwitch { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_clientToggleSwitch != null)
			{
				_clientToggleSwitch.Dispose();
				_clientToggleSwitch = null;
			}

			if (_clientTextField != null)
			{
				_clientTextField.Dispose();
				_clientTextField = null;
			}

			if (_apToggleSwitch != null)
			{
				_apToggleSwitch.Dispose();
				_apToggleSwitch = null;
			}

			if (_apTextField != null)
			{
				_apTextField.Dispose();
				_apTextField = null;
			}
		}
	}
}
