/*
 * Shows the view model's label in a transparent window centred over the main window. The close
 * button is bound to the view model's CloseCommand. The viewer does not scale the label to fit and
 * is capped at 90% of the main window's width and height. The label is assigned once when bindings
 * are set up, not bound.
 */
using System;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.ViewModels;
using DYMO.Application.Mac.Helpers;
using Foundation;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using SkiaSharp;
using DYMO.DCDesktop.Mac.CustomControls;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.Storyboards.Dialogs
{
	[Register("LabelPreviewController")]
	public class LabelPreviewController : BaseVMNoNewViewController<LabelPreviewViewModel>
	{
		#region Constructors

		public LabelPreviewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public LabelPreviewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public LabelPreviewController() : base("LabelPreview", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		#endregion

		#region Protected methods

		protected override void InitializeBindings()
		{
			Bindings.Add(CommandBinding.Create().WhenButtonPressed(_closeButton).Execute(ViewModel.CloseCommand).Bind());

			var parentWindow = MainWindowController.SharedInstance().Window;

			// The label is copied once, so replacing ViewModel.Label afterwards does not update
			// the viewer.
			_labelViewerControl.Label = ViewModel.Label;
			_labelViewerControl.ScaleToFit = false;
			// Example: a 1000 x 800 main window gives a maximum content size of 900 x 720.
			_labelViewerControl.MaxContentSize = new CGSize(parentWindow.Frame.Width * 0.9, parentWindow.Frame.Height *0.9);
		}

		#endregion

		#region Public methods

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			this.View.Window.MakeTransparent();

			var parentWindow = MainWindowController.SharedInstance().Window;
			// Centres the dialog on the main window while keeping its size. Example: main window X
			// 100, width 1000, dialog width 400 gives x = 100 + (1000 - 400) / 2 = 400. Frame.Top
			// is the frame's Y origin, so y is centred the same way on the vertical axis.
			var x = parentWindow.Frame.Left + (parentWindow.Frame.Width - this.View.Window.Frame.Width) / 2;
			var y = parentWindow.Frame.Top + (parentWindow.Frame.Height - this.View.Window.Frame.Height) / 2;

			// Only the origin changes; the true argument redraws the window at its new place.
			View.Window.SetFrame(new CoreGraphics.CGRect(x, y, View.Window.Frame.Width, View.Window.Frame.Height), true);
		}

		#endregion

		#region Outlets

		[Outlet]
		private NSButton _closeButton { get; set; }

		[Outlet]
		private LabelViewerControl _labelViewerControl { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_labelViewerControl != null)
			{
				_labelViewerControl.Dispose();
				_labelViewerControl = null;
			}

			if (_closeButton != null)
			{
				_closeButton.Dispose();
				_closeButton = null;
			}
		}

		#endregion
	}
}
