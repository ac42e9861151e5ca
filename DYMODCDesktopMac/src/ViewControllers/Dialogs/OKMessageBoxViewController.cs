using System;

using Foundation;
using AppKit;

using DYMO.DCDesktop.ViewModels.Dialogs;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
    /// <summary>
    /// Message box with a title, a message and a single OK button, all driven by
    /// OKMessageBoxViewModel.
    /// </summary>
    [Register("OKMessageBoxViewController")]
    public class OKMessageBoxViewController : BaseMessageBoxViewController<OKMessageBoxViewModel>
	{
		public OKMessageBoxViewController() : base("OKMessageView", NSBundle.MainBundle)
		{
		}
		
		public OKMessageBoxViewController(IntPtr handle) : base(handle)
		{
        }
		
		[Export("initWithCoder:")]
		public OKMessageBoxViewController(NSCoder coder) : base(coder)
		{
		}
        
        /// <summary>
        /// Styles are applied before bindings, so the bound values land on fields that already
        /// carry their text styles.
        /// </summary>
        protected override void InitializeBindings()
		{
			SetStyles();
			InitBindings();
		}

		private void SetStyles()
		{
			_backgroundBox.FillColor = UIColors.UIMain;
			_titleTextField.SetStyle(NSTextFieldExtension.EStyles.Title);
			_messageTextField.SetStyle(NSTextFieldExtension.EStyles.Body);
		}

		private void InitBindings()
		{
			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.OKText))
				.ToDestination(_okButton, nameof(_okButton.Text)).OneWay()
				.Bind());

			// The converter turns a null title into an empty string so the title field can show a
			// blank title.
			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.Title))
				.ToDestination(_titleTextField, nameof(_titleTextField.StringValue))
				.WithConverter(new NullToEmptyStringConverter())
				.OneWay()
				.Bind());

			// Message has no converter, unlike Title, so a null message is passed to StringValue
			// as it is.
			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, nameof(ViewModel.Message))
				.ToDestination(_messageTextField, nameof(_messageTextField.StringValue)).OneWay()
				.Bind());

			// Clicking OK runs the view model's OKCommand; closing the dialog is up to that
			// command.
			Bindings.Add(CommandBinding.Create()
				.When(_okButton)
				.Execute(ViewModel.OKCommand)
				.Bind());			
		}

		[Outlet]
		private NSBox _backgroundBox { get; set; }

		[Outlet]
		private NSTextField _messageTextField { get; set; }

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
		}
	}
}
