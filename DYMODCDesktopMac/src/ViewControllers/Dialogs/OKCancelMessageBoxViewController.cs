using System;

using Foundation;
using AppKit;

using DYMO.DCDesktop.ViewModels.Dialogs;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.Application.Mac.Styles;
using CoreAnimation;
using CoreGraphics;
using DYMO.Application.Mac.Helpers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
	/// <summary>
	/// Message box with OK and Cancel buttons bound to OKCancelMessageBoxViewModel; its title,
	/// message and button texts all come from the view model.
	/// </summary>
	[Register("OKCancelMessageBoxViewController")]
	public class OKCancelMessageBoxViewController : BaseMessageBoxViewController<OKCancelMessageBoxViewModel>
	{
        private ViewSwapController _swapController;

        public OKCancelMessageBoxViewController() : base("OKCancelMessageView", NSBundle.MainBundle)
		{
        }
		
		public OKCancelMessageBoxViewController(IntPtr handle) : base(handle)
		{
		}
		
		[Export("initWithCoder:")]
		public OKCancelMessageBoxViewController(NSCoder coder) : base(coder)
		{
		}
        
        protected override void InitializeBindings()
		{
			SetStyles();
			InitBindings();
		}

		private void SetStyles()
		{
            _backgroundBox.FillColor = UIColors.UIMain;
			// Cancel uses the secondary style so OK stands out as the main action.
			_cancelButton.Style = DYMOButton.EDYMOButtonStyle.Secondary;
			_titleTextField.SetStyle(NSTextFieldExtension.EStyles.Title);
			_messageTextField.SetStyle(NSTextFieldExtension.EStyles.Body);
		}

		private void InitBindings()
		{
			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.OKText))
				.ToDestination(_okButton, nameof(_okButton.Text)).OneWay()
				.Bind());

			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.CancelText))
				.ToDestination(_cancelButton, nameof(_cancelButton.Text)).OneWay()
				.Bind());

			// Title has no null converter here, unlike the OK-only dialog, so a null title is
			// passed through as it is.
			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.Title))
				.ToDestination(_titleTextField, nameof(_titleTextField.StringValue))
				.OneWay()
				.Bind());

			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.Message))
				.ToDestination(_messageTextField, nameof(_messageTextField.StringValue)).OneWay()
				.Bind());

			// Each button runs only its own command; the command decides what happens to the
			// dialog.
			Bindings.Add(CommandBinding.Create()
				.When(_okButton)
				.Execute(ViewModel.OKCommand)
				.Bind());

			Bindings.Add(CommandBinding.Create()
				.When(_cancelButton)
				.Execute(ViewModel.CancelCommand)
				.Bind());
		}

		[Outlet]
		private NSBox _backgroundBox { get; set; }

		[Outlet]
		private DYMOButton _cancelButton { get; set; }

		[Outlet]
		private NSTextField _messageTextField { get; set; }

		/// <summary>
		/// This outlet is declared and released but never bound or styled in this controller.
		/// </summary>
		[Outlet]
		private DYMOButton _noButton { get; set; }

		[Outlet]
		private DYMOButton _okButton { get; set; }

		[Outlet]
		private NSTextField _titleTextField { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_backgroundBox != null)
			{
				_backgroundBox.Dispose();
				_backgroundBox = null;
			}

			if (_cancelButton != null)
			{
				_cancelButton.Dispose();
				_cancelButton = null;
			}

			if (_messageTextField != null)
			{
				_messageTextField.Dispose();
				_messageTextField = null;
			}

			if (_okButton != null)
			{
				_okButton.Dispose();
				_okButton = null;
			}

			if (_titleTextField != null)
			{
				_titleTextField.Dispose();
				_titleTextField = null;
			}

			// Released last, after the outlets this controller actually uses.
			if (_noButton != null)
			{
				_noButton.Dispose();
				_noButton = null;
			}
		}
	}
}
