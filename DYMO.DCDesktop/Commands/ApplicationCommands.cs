using System;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.Helpers;

namespace DYMO.DCDesktop.Commands
{
	/// <summary>
	/// The commands of the whole app (menus, keys, top and action bars). Each runs the handler that the view model
	/// doing that work puts on it; without one it cannot run.
	/// </summary>
	public class ApplicationCommands
	{
		public static ApplicationCommands Instance { get; } = new ApplicationCommands();

		public ApplicationCommand UndoCommand { get; } = new ApplicationCommand();
		public ApplicationCommand RedoCommand { get; } = new ApplicationCommand();
		public ApplicationCommand CutCommand { get; } = new ApplicationCommand();
		public ApplicationCommand CopyCommand { get; } = new ApplicationCommand();
		public ApplicationCommand PasteCommand { get; } = new ApplicationCommand();
		public ApplicationCommand DeleteCommand { get; } = new ApplicationCommand();
		public ApplicationCommand PrintCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignLabelLeftCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignLabelCenterCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignLabelRightCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignLabelTopCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignLabelMiddleCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignLabelBottomCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignObjectsLeftCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignObjectsCenterCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignObjectsRightCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignObjectsTopCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignObjectsMiddleCommand { get; } = new ApplicationCommand();
		public ApplicationCommand AlignObjectsBottomCommand { get; } = new ApplicationCommand();
		public ApplicationCommand BringForwardCommand { get; } = new ApplicationCommand();
		public ApplicationCommand BringToFrontCommand { get; } = new ApplicationCommand();
		public ApplicationCommand SendBackwardCommand { get; } = new ApplicationCommand();
		public ApplicationCommand SendToBackCommand { get; } = new ApplicationCommand();
	}

	/// <summary>
	/// An application command: runs its Handler, if it has one that can run.
	/// </summary>
	public class ApplicationCommand : ICommand
	{
		ICommand _handler;

		public ICommand Handler
		{
			get { return _handler; }
			set
			{
				_handler = value;
				DYMOCommandManager.Instance.InvalidateRequerySuggested();
			}
		}

		public event EventHandler CanExecuteChanged
		{
			add => DYMOCommandManager.Instance.RequerySuggested += value;
			remove => DYMOCommandManager.Instance.RequerySuggested -= value;
		}

		public bool CanExecute(object parameter) => Handler != null && Handler.CanExecute(parameter);

		public void Execute(object parameter)
		{
			if (CanExecute(parameter))
				Handler.Execute(parameter);
		}
	}
}
