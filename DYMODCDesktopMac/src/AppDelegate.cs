using AppKit;
using DYMO.DCDesktop.Mac.ViewControllers;
using Foundation;

namespace DYMO.DCDesktop.Mac
{
	/// <summary>
	/// Opens the main window (MainWindowController with MainViewController, from the Main storyboard). Its close
	/// button closes the app through the main view model's close command, which asks to save a changed label.
	/// </summary>
	[Register("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		MainWindowController _mainWindowController;

		public override void DidFinishLaunching(NSNotification notification)
		{
			_mainWindowController = (MainWindowController)NSStoryboard.FromName("Main", null).InstantiateInitialController();
			_mainWindowController.Window.WindowShouldClose = sender =>
			{
				var mainViewController = (MainViewController)_mainWindowController.ContentViewController;
				mainViewController.ViewModel.VMExtended.CloseCommand.Execute(mainViewController.ViewModel);
				return false;
			};
			_mainWindowController.ShowWindow(this);
		}
	}
}
