/*
 * Presents one toggle switch for using both rolls, with a localized label and an explanatory
 * message, in a printer status dialog. The only binding links the view model's UseBothRolls to the
 * switch's Checked state. Both text fields are set once and are not bound.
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
    [Register("TwinTurboStatusController")]
    public class TwinTurboStatusController : BaseVMNoNewViewController<TwinTurboStatusViewModel>
    {
        public TwinTurboStatusController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TwinTurboStatusController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public TwinTurboStatusController()
            : base("TwinTurboStatus", NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void SetControlProperties()
        {
			// Both text fields get fixed localized strings and share the SmallBody label style on
			// the UIMain background.
			_bothRollsTextField.StringValue = Resources.Localization.PrinterStatusLoc.UseBothRolls;
            _bothRollsTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);

            _messageTextField.StringValue = Resources.Localization.PrinterStatusLoc.BothRollsMessage;
            _messageTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);
        }

	    protected override void InitializeBindings()
	    {
			// This is the controller's only binding. UseBothRolls is the source and the switch's
			// Checked property is the destination, using the binding's default direction.
			Bindings.Add(Binding<bool>.Create()
				.FromSource(ViewModel, "UseBothRolls")
				.ToDestination(_bothRollsToggleSwitch, "Checked")
				.Bind());
	    }

		[Outlet]
		private NSTextField _bothRollsTextField { get; set; }

		[Outlet]
		private ToggleSwitch _bothRollsToggleSwitch { get; set; }

		[Outlet]
		private NSTextField _messageTextField { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_bothRollsToggleSwitch != null)
			{
				_bothRollsToggleSwitch.Dispose();
				_bothRollsToggleSwitch = null;
			}

			if (_bothRollsTextField != null)
			{
				_bothRollsTextField.Dispose();
				_bothRollsTextField = null;
			}

			if (_messageTextField != null)
			{
				_messageTextField.Dispose();
				_messageTextField = null;
			}
		}
    }
}
