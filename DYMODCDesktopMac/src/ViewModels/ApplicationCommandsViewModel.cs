/*
 * Provides the alignment, arrangement and close commands for the Mac window. Each command is
 * created on first read and then cached. The alignment and arrangement commands take an enum
 * parameter and forward to the matching command on the shared ApplicationCommands instance with a
 * null argument. CloseCommand offers to save a dirty main window before it terminates the
 * application.
 */
using System.Windows.Input;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.DCDesktop.Commands;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Resources.Localization;

namespace DYMO.DCDesktop.Mac.ViewModels
{
	public class ApplicationCommandsViewModel : BaseViewModelWithServices
	{
		DelegateCommand<EAlignToLabel> _alignToLabelCommand;
		public ICommand AlignToLabelCommand
		{
			get
			{
				if (_alignToLabelCommand == null)
					_alignToLabelCommand = new DelegateCommand<EAlignToLabel>(AlignToLabel);
				return _alignToLabelCommand;
			}
		}

		/// <summary>
		/// Maps each alignment value to the matching label-alignment command; a value with no case
		/// does nothing.
		/// </summary>
		private void AlignToLabel(EAlignToLabel alignment)
		{
			switch (alignment)
			{
				case EAlignToLabel.Right:
					ApplicationCommands.Instance.AlignLabelRightCommand.Execute(null);
					break;
				case EAlignToLabel.Center:
					ApplicationCommands.Instance.AlignLabelCenterCommand.Execute(null);
					break;
				case EAlignToLabel.Left:
					ApplicationCommands.Instance.AlignLabelLeftCommand.Execute(null);
					break;
				case EAlignToLabel.Middle:
					ApplicationCommands.Instance.AlignLabelMiddleCommand.Execute(null);
					break;
				case EAlignToLabel.Top:
					ApplicationCommands.Instance.AlignLabelTopCommand.Execute(null);
					break;
				case EAlignToLabel.Bottom:
					ApplicationCommands.Instance.AlignLabelBottomCommand.Execute(null);
					break;
			}
		}

		DelegateCommand<EAlignToLabel> _alignToObjectCommand;
		public ICommand AlignToObjectCommand
		{
			get
			{
				if (_alignToObjectCommand == null)
					_alignToObjectCommand = new DelegateCommand<EAlignToLabel>(AlignToObject);
				return _alignToObjectCommand;
			}
		}

		/// <summary>
		/// Uses the same mapping as AlignToLabel, but forwards to the AlignObjects commands.
		/// </summary>
		private void AlignToObject(EAlignToLabel alignment)
		{
			switch (alignment)
			{
				case EAlignToLabel.Right:
					ApplicationCommands.Instance.AlignObjectsRightCommand.Execute(null);
					break;
				case EAlignToLabel.Center:
					ApplicationCommands.Instance.AlignObjectsCenterCommand.Execute(null);
					break;
				case EAlignToLabel.Left:
					ApplicationCommands.Instance.AlignObjectsLeftCommand.Execute(null);
					break;
				case EAlignToLabel.Middle:
					ApplicationCommands.Instance.AlignObjectsMiddleCommand.Execute(null);
					break;
				case EAlignToLabel.Top:
					ApplicationCommands.Instance.AlignObjectsTopCommand.Execute(null);
					break;
				case EAlignToLabel.Bottom:
					ApplicationCommands.Instance.AlignObjectsBottomCommand.Execute(null);
					break;
			}
		}

		DelegateCommand<object> _closeCommand;
		public ICommand CloseCommand
		{
			get => _closeCommand ?? (_closeCommand = new DelegateCommand<object>(OnClose, CanClose));
		}

		/// <summary>
		/// Allows execution only when the parameter is a MacMainWindowViewModel; null or any other
		/// type returns false.
		/// </summary>
		bool CanClose(object arg)
		{
			return arg is MacMainWindowViewModel;
		}

		/// <summary>
		/// With no unsaved changes, the app terminates at once. Otherwise a Save / Don't Save /
		/// Cancel prompt decides: Cancel keeps the app running, Don't Save terminates without
		/// saving, and Save runs the save command.
		/// </summary>
		private async void OnClose(object prm)
		{
			var vm = prm as MacMainWindowViewModel;
			if (vm != null)
			{
				if (vm.IsDirty)
				{
					var result = await UserInteractionService.ShowYesNoCancelBox(DialogLoc.SaveConfirmHeader, DialogLoc.SaveConfirmText, DialogLoc.Save, DialogLoc.DontSave, DialogLoc.Cancel);
					switch (result)
					{
						case DYMOMessageBoxResult.Cancel:
							//do nothing
							break;
						case DYMOMessageBoxResult.No:
							NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
							break;
						case DYMOMessageBoxResult.Yes:
							// The flag is set before saving. Termination here happens only if
							// IsDirty is false once Execute returns; otherwise this method leaves
							// the app open.
							vm.MustCallCloseApp = true;
							vm.SaveCommand.Execute(null);
							if (!vm.IsDirty)
							{
								NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
							}
							break;
					}
				}
				else
				{
					NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
				}
			}
		}


		DelegateCommand<EObjectArrange> _arrangeObjectCommand;
		public ICommand ArrangeObjectCommand
		{
			get
			{
				if (_arrangeObjectCommand == null)
					_arrangeObjectCommand = new DelegateCommand<EObjectArrange>(ArrangeObject);
				return _arrangeObjectCommand;
			}
		}

		/// <summary>
		/// Maps the four arrange values to the z-order commands; any other value does nothing.
		/// </summary>
		private void ArrangeObject(EObjectArrange arrange)
		{
			switch (arrange)
			{
				case EObjectArrange.BringForward:
					ApplicationCommands.Instance.BringForwardCommand.Execute(null);
					break;
				case EObjectArrange.BringToFront:
					ApplicationCommands.Instance.BringToFrontCommand.Execute(null);
					break;
				case EObjectArrange.SendBackward:
					ApplicationCommands.Instance.SendBackwardCommand.Execute(null);
					break;
				case EObjectArrange.SendToBack:
					ApplicationCommands.Instance.SendToBackCommand.Execute(null);
					break;
			}
		}
	}
}
