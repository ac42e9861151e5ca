using System.Windows.Input;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.DCDesktop.Interfaces;

namespace DYMO.DCDesktop.ViewModels.Dialogs
{
	/// <summary>
	/// A message box: title, message, optional content view model and its buttons; a button sets Result and closes
	/// the box.
	/// </summary>
	public abstract class BaseMessageBoxViewModel : BaseViewModelWithServices
	{
		ICommand _okCommand;

		public string Title { get; set; }

		public string Message { get; set; }

		public string OKText { get; set; }

		/// <summary>A view model shown inside the box, under the message.</summary>
		public BaseViewModel Content { get; set; }

		public DYMOMessageBoxResult Result { get; protected set; } = DYMOMessageBoxResult.Cancel;

		public ICommand OKCommand => _okCommand ?? (_okCommand = CloseWith(OKResult));

		protected virtual DYMOMessageBoxResult OKResult => DYMOMessageBoxResult.OK;

		protected ICommand CloseWith(DYMOMessageBoxResult result)
		{
			return new DelegateCommand(() =>
			{
				Result = result;
				UserInteractionService.CloseActiveWindow(result == DYMOMessageBoxResult.OK || result == DYMOMessageBoxResult.Yes);
			});
		}
	}

	[Storyboard("OKMessageBox", "OKMessageBox")]
	public class OKMessageBoxViewModel : BaseMessageBoxViewModel
	{
	}

	[Storyboard("OKCancelMessageBox", "OKCancelMessageBox")]
	public class OKCancelMessageBoxViewModel : BaseMessageBoxViewModel
	{
		ICommand _cancelCommand;

		public string CancelText { get; set; }

		public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = CloseWith(DYMOMessageBoxResult.Cancel));
	}

	/// <summary>
	/// Yes (the OK button), No and Cancel.
	/// </summary>
	[Storyboard("YesNoCancelMessageBox", "YesNoCancelMessageBox")]
	public class YesNoCancelViewModel : OKCancelMessageBoxViewModel
	{
		ICommand _noCommand;

		public string NoText { get; set; }

		public ICommand NoCommand => _noCommand ?? (_noCommand = CloseWith(DYMOMessageBoxResult.No));

		protected override DYMOMessageBoxResult OKResult => DYMOMessageBoxResult.Yes;
	}
}
