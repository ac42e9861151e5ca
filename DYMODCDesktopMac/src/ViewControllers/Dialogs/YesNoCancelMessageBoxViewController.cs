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
	/// Three-way message box bound to YesNoCancelViewModel; the affirmative button is the _okButton
	/// outlet, bound to OKText and OKCommand.
	/// </summary>
	[Register("YesNoCancelMessageBoxViewController")]
    public class YesNoCancelMessageBoxViewController : BaseMessageBoxViewController<YesNoCancelViewModel>
    {
        private ViewSwapController _swapController;

        public YesNoCancelMessageBoxViewController() : base("YesNoCancelMessageView", NSBundle.MainBundle)
		{
        }
		
		public YesNoCancelMessageBoxViewController(IntPtr handle) : base(handle)
		{
		}
		
		[Export("initWithCoder:")]
		public YesNoCancelMessageBoxViewController(NSCoder coder) : base(coder)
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
            // Only Cancel gets the secondary style; the affirmative and No buttons keep the
            // default style.
            _cancelButton.Style = DYMOButton.EDYMOButtonStyle.Secondary;
            _titleTextField.SetStyle(NSTextFieldExtension.EStyles.Title);
			_messageTextField.SetStyle(NSTextFieldExtension.EStyles.Body);
		}

		private void InitBindings()
		{
			// The affirmative button takes its caption from OKText, so the view model supplies the
			// "Yes" wording.
			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.OKText))
				.ToDestination(_okButton, nameof(_okButton.Text)).OneWay()
				.Bind());

			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.NoText))
				.ToDestination(_noButton, nameof(_noButton.Text)).OneWay()
				.Bind());

			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.CancelText))
				.ToDestination(_cancelButton, nameof(_cancelButton.Text)).OneWay()
                .Bind());

			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.Title))
				.ToDestination(_titleTextField, nameof(_titleTextField.StringValue))
				.OneWay()
				.Bind());

			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.Message))
				.ToDestination(_messageTextField, nameof(_messageTextField.StringValue)).OneWay()
				.Bind());

			// Each of the three buttons runs its own command: OK, Cancel and No map to OKCommand,
			// CancelCommand and NoCommand.
			Bindings.Add(CommandBinding.Create()
				.When(_okButton)
				.Execute(ViewModel.OKCommand)
				.Bind());

			Bindings.Add(CommandBinding.Create()
				.When(_cancelButton)
				.Execute(ViewModel.CancelCommand)
				.Bind());

			// No has its own NoCommand, so it is kept separate from Cancel.
			Bindings.Add(CommandBinding.Create()
				.When(_noButton)
				.Execute(ViewModel.NoCommand)
				.Bind());
		}

		[Outlet]
		private NSBox _backgroundBox { get; set; }

		[Outlet]
		private DYMOButton _cancelButton { get; set; }

		[Outlet]
		private NSTextField _messageTextField { get; set; }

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

			if (_titleTextField != null)
			{
				_titleTextField.Dispose();
				_titleTextField = null;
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

			if (_noButton != null)
			{
				_noButton.Dispose();
				_noButton = null;
			}
		}
	}
}
