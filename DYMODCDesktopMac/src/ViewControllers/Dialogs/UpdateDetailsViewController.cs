/*
 * Two borderless dialog controllers for application updates. UpdateDetailsViewController fills its
 * labels from ViewModel.UpdateItem and the localized update strings, and its two buttons forward
 * to RemindMeLaterCommand and InstallCommand. DownloadUpdateViewController shows a spinner and a
 * percentage label that a one-way binding keeps in step with DownloadProgress. Both paint a white
 * layer background and call RemoveTitlebar on the hosting window each time they are about to
 * appear.
 */
using System;
using Foundation;
using AppKit;
using DYMO.Application.Mac.Helpers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.Localization;
using CoreGraphics;
using DYMO.DCDesktop.Mac.Converters;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
	public partial class UpdateDetailsViewController : Application.Mac.ViewControllers.BaseVMNoNewViewController<UpdateDetailsViewModel>
	{
		#region Constructors
		public UpdateDetailsViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public UpdateDetailsViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public UpdateDetailsViewController () : base ("UpdateDetails", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{

		}
		#endregion

		#region overrides
		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();
			// View.Window is dereferenced here, so the view must already sit in a window when it
			// is about to appear.
			this.View.Window.RemoveTitlebar ();
		}

		protected override void InitializeBindings ()
		{
		}

		protected override void SetControlProperties ()
		{
			base.SetControlProperties ();

			InitializeStylesAndStrings ();
			InitializeCommandActions ();
		}

		void InitializeStylesAndStrings ()
		{
			// The background is set through View.Layer, which AppKit only provides once WantsLayer
			// is true, so these two lines must stay in this order.
			this.View.WantsLayer = true;
			this.View.Layer.BackgroundColor = NSColor.White.CGColor;

			// ViewModel.UpdateItem must be set before this runs, and its strings are copied once,
			// so later changes to it are not shown.
			_updateNameLabel.StringValue = ViewModel.UpdateItem.UpdateName;
			_updateNameLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Title);
			_newVersionLabel.StringValue = string.Format (UpdateLoc.NewVersionAvailable, ViewModel.UpdateItem.ProductName);
			_newVersionLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Body);
			_messageLabel.StringValue = ViewModel.UpdateItem.Message;
			_messageLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Body);
			_downloadMessageLabel.StringValue = string.Format (UpdateLoc.DownloadMsg, ViewModel.UpdateItem.ProductName);
			_downloadMessageLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Body);

			_remindmeButton.Style = DYMOButton.EDYMOButtonStyle.Secondary;
			_remindmeButton.Text = UpdateLoc.RemindMe;
			// SizeToFit runs after the text is set, so the button width follows the localized
			// caption.
			_remindmeButton.SizeToFit ();

			_downloadButton.Style = DYMOButton.EDYMOButtonStyle.Primary;
			_downloadButton.Text = UpdateLoc.DownloadAndInstall;
			_downloadButton.SizeToFit ();
		}

		void InitializeCommandActions ()
		{
			// Each press runs the view-model command with a null parameter, and the controller
			// makes no decision of its own.
			_remindmeButton.Activated += (object o, EventArgs a) => ViewModel.RemindMeLaterCommand.Execute (null);
			_downloadButton.Activated += (object o, EventArgs a) => ViewModel.InstallCommand.Execute (null);
		}
		#endregion
	}

	public partial class DownloadUpdateViewController : Application.Mac.ViewControllers.BaseVMNoNewViewController<DownloadUpdateViewModel>
	{
		#region Constructors
		public DownloadUpdateViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public DownloadUpdateViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public DownloadUpdateViewController () : base ("DownloadUpdate", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{

		}
		#endregion

		#region Overrides
		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();
			this.View.Window.RemoveTitlebar ();
		}

		public override void ViewDidAppear()
		{
			base.ViewDidAppear ();
			// The spinner is started in ViewDidAppear, once the view is on screen, not while it is
			// being prepared.
			_dymoSpinnerView.StartAnimation ();
		}

		protected override void InitializeBindings ()
		{
			InitializeStylesAndStrings ();

			ClearBindings ();

			 // The converter's format turns the progress number into the label text, so a
			 // DownloadProgress of 42 is shown as "42 %". The binding is one-way, so the label
			 // never writes back.
			 Bindings.Add (Binding
				.Create<string>()
				.FromSource(ViewModel, x => x.DownloadProgress)
				.ToDestination(_downloadProgressLabel, (NSTextField me) => me.StringValue)
				.WithConverter(new IntToStringConverter("{0} %"))
				.OneWay()
				.Bind());
		}
		#endregion
		#region Methods
		private void InitializeStylesAndStrings ()
		{
			this.View.WantsLayer = true;
			this.View.Layer.BackgroundColor = NSColor.White.CGColor;

			_downloadTextLabel.StringValue = UpdateLoc.Downloading;
			_downloadTextLabel.SetLabelStyle (NSTextFieldExtension.EStyles.Title);
			_downloadProgressLabel.SetLabelStyle (NSTextFieldExtension.EStyles.HeadLine);
		}
		#endregion
	}
}
