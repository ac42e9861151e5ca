/*
 * Drives the dialog shown for a label that is not recognised. In SetControlProperties, a styled
 * text field becomes a clickable link that runs the view model's OpenSupportCommand. The same
 * method routes the window's close button through the interaction service, as the other dialogs
 * do. Nothing is bound.
 */
using System;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.Styles;
using Foundation;

namespace DYMO.DCDesktop.Mac.Storyboards.Dialogs
{
	[Register("UnknownLabelDetectedController")]
	public class UnknownLabelDetectedController : BaseVMNoNewViewController<UnknownLabelDetectedViewModel>
	{
		#region Constructors

		public UnknownLabelDetectedController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public UnknownLabelDetectedController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public UnknownLabelDetectedController() : base("UnknownLabelDetected", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		#endregion

		#region Protected methods

		protected override void SetControlProperties()
		{
			// Uses the Ocean colour, unlike the other text, so the field reads as a link.
			_linkTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.Transparent, UIColors.Ocean);
			// A single click anywhere on the field runs the command with a null parameter.
			_linkTextField.AddGestureRecognizer(new NSClickGestureRecognizer(() =>
			{
				ViewModel.OpenSupportCommand.Execute(null);
			}));
			// The window's close button ends the dialog (the lightbox hidden, the next dialog allowed).
			View.Window.StyleMask |= NSWindowStyle.Closable;
			// Returning false keeps AppKit from closing the window; the service closes it instead.
			View.Window.WindowShouldClose = sender => { ViewModel.UserInteractionService.CloseActiveWindow(); return false; };
		}

		/// <summary>
		/// Left empty because the view shows no view-model values; the link's action is wired in
		/// SetControlProperties.
		/// </summary>
		protected override void InitializeBindings()
		{
		}

		#endregion

		#region Outlets

		[Outlet]
		private NSTextField _linkTextField { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_linkTextField != null)
			{
				_linkTextField.Dispose();
				_linkTextField = null;
			}
		}

		#endregion
	}
}
