using System;

using Foundation;
using AppKit;
using DYMO.Application.Mac.Helpers;

using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.Interfaces;
using CoreGraphics;
using CoreAnimation;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
	/// <summary>
	/// Overlay shown while a label is sent to the printer: a rounded box with a title, an endlessly
	/// spinning image and a close button.
	/// </summary>
	[Register("SendToPrinterController")]
	public class SendToPrinterController : BaseVMNoNewViewController<SendToPrinterViewModel>
	{
		public SendToPrinterController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		
		[Export("initWithCoder:")]
		public SendToPrinterController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		
		public SendToPrinterController() : base("SendToPrinter", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{
			
		}		
		
		protected override void InitializeBindings()
		{
			View.WantsLayer = true;
		    View.Layer.BackgroundColor = UIColors.Transparent.CGColor;
            _boxView.WantsLayer = true;
			_boxView.Layer.CornerRadius = 5;
			_boxView.Layer.BackgroundColor = UIColors.UIMain.CGColor;

			_sendToPrinterLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Title);
			_sendToPrinterLabel.StringValue = EditPropertiesLoc.SendToPrinter;


			// One turn runs from 0 to -2π radians, so the image spins clockwise; Speed 0.3
			// stretches each turn to about 3.3 times the default duration.
			var spinAnimation = new CABasicAnimation { KeyPath = "transform.rotation" };
			spinAnimation.From = NSObject.FromObject((float)0);
			spinAnimation.To = NSObject.FromObject(-2 * Math.PI);
			// Infinite repeat keeps the spinner turning until the close button removes the
			// animation by its key.
			spinAnimation.RepeatCount = float.PositiveInfinity;
			spinAnimation.Speed = 0.3f;

			_spinnerImageView.WantsLayer = true;
			// The anchor is set to the center so the rotation pivots on the image's middle rather
			// than a corner.
			_spinnerImageView.SetAnchorPoint(new CGPoint(0.5, 0.5));
			_spinnerImageView.Layer.AddAnimation(spinAnimation, "imagerotation");

			_closeButton.Activated += (object o, EventArgs a) =>
			{
				// The key must match the one used in AddAnimation, or the animation is not
				// removed.
				_spinnerImageView.Layer.RemoveAnimation("imagerotation");
				UserInteractionService.CloseActiveWindow(false);
			};

		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			this.View.Window.MakeTransparent();
			this.View.Window.RemoveTitlebar();
			// The anchor point is set again here as well as in InitializeBindings.
			_spinnerImageView.SetAnchorPoint(new CGPoint(0.5, 0.5));
		}

		/// <summary>
		/// Resolved through the service locator each time the property is read, not cached.
		/// </summary>
		private IDesktopUserInteractionService UserInteractionService =>
			CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IDesktopUserInteractionService>()
				.Value;

		[Outlet]
		private NSBox _boxView { get; set; }

		[Outlet]
		private NSButton _closeButton { get; set; }

		[Outlet]
		private NSTextField _sendToPrinterLabel { get; set; }

		[Outlet]
		private NSImageView _spinnerImageView { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_boxView != null)
			{
				_boxView.Dispose();
				_boxView = null;
			}

			if (_closeButton != null)
			{
				_closeButton.Dispose();
				_closeButton = null;
			}

			if (_sendToPrinterLabel != null)
			{
				_sendToPrinterLabel.Dispose();
				_sendToPrinterLabel = null;
			}

			if (_spinnerImageView != null)
			{
				_spinnerImageView.Dispose();
				_spinnerImageView = null;
			}
		}
	}
}
