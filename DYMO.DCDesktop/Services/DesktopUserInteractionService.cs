using System.Collections.Generic;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Events;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.ViewModels.Dialogs;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Services
{
	/// <summary>
	/// Shows a view model's dialog by publishing ShowDialogWindowEvent (the main window opens it) and closes the last
	/// one shown by publishing CloseActiveDialogWindow. A dialog's task ends when it is closed, with the result it was
	/// closed with (a message box: true for OK and Yes).
	/// </summary>
	[DYMOServiceExport(typeof(IDesktopUserInteractionService))]
	public class DesktopUserInteractionService : IDesktopUserInteractionService
	{
		readonly Stack<(BaseViewModel ViewModel, TaskCompletionSource<bool> Closed)> _open = new Stack<(BaseViewModel, TaskCompletionSource<bool>)>();

		static IDYMOEventService EventService => ServiceLocator.Instance.CreateTypeFromInterface<IDYMOEventService>();

		public Task<bool> ShowDialogWindow(BaseViewModel viewModel) => Show(new ShowDialogWindowPacket { ViewModel = viewModel });

		public Task<bool> ShowDialogWindow(BaseViewModel viewModel, DYMOSize suggestedSize) =>
			Show(new ShowDialogWindowPacket { ViewModel = viewModel, SuggestedSize = new DialogSize { Width = suggestedSize.Width, Height = suggestedSize.Height } });

		public Task<bool> ShowDialogWindow(BaseViewModel viewModel, DYMOPoint startingLocation) =>
			Show(new ShowDialogWindowPacket { ViewModel = viewModel, StartingLocation = new DialogLocation { X = startingLocation.X, Y = startingLocation.Y } });

		Task<bool> Show(ShowDialogWindowPacket packet)
		{
			var closed = new TaskCompletionSource<bool>();
			lock (_open)
				_open.Push((packet.ViewModel, closed));
			EventService.GetEvent<ShowDialogWindowEvent>().Publish(packet, this);
			return closed.Task;
		}

		public void CloseActiveWindow(bool dialogResult = false)
		{
			(BaseViewModel ViewModel, TaskCompletionSource<bool> Closed) top;
			lock (_open)
			{
				if (_open.Count == 0)
					return;
				top = _open.Pop();
			}
			EventService.GetEvent<CloseActiveDialogWindow>().Publish(true, this);
			top.Closed.TrySetResult(dialogResult);
		}

		public async Task<DYMOMessageBoxResult> ShowOKBox(string title, string message, string okText)
		{
			var box = new OKMessageBoxViewModel { Title = title, Message = message, OKText = okText };
			await ShowDialogWindow(box);
			return box.Result;
		}

		public async Task<DYMOMessageBoxResult> ShowOKCancelBox(string title, string message, string okText, string cancelText)
		{
			var box = new OKCancelMessageBoxViewModel { Title = title, Message = message, OKText = okText, CancelText = cancelText };
			await ShowDialogWindow(box);
			return box.Result;
		}

		public async Task<DYMOMessageBoxResult> ShowYesNoCancelBox(string title, string message, string yesText, string noText, string cancelText)
		{
			var box = new YesNoCancelViewModel { Title = title, Message = message, OKText = yesText, NoText = noText, CancelText = cancelText };
			await ShowDialogWindow(box);
			return box.Result;
		}
	}
}
