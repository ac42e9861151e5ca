/*
 * Opens a URL with the default macOS handler and can then close the app by running the main view
 * controller's close command.
 */
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using Foundation;
using System;

using AppKit;
using DYMO.DCDesktop.Mac.ViewControllers;

namespace DYMO.DCDesktop.Mac.Helpers
{
    [DYMOExport(typeof(IProcessHelper))]
    public class ProcessHelper : IProcessHelper
    {
        public void StartProcess(string url, bool closeCurrentApp = false)
        {
            // new Uri throws UriFormatException for a relative or malformed string; AbsoluteUri
            // gives the escaped form passed to NSWorkspace.
            var uri = new Uri(url);
            var uriStr = uri.AbsoluteUri; 

            NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(uriStr));

            if (closeCurrentApp)
            {
                // Closing happens only when the main window's content controller is a
                // MainViewController.
                if (NSApplication.SharedApplication.MainWindow.ContentViewController is MainViewController viewController)
                {
                    viewController.ViewModel.VMExtended.CloseCommand.Execute(viewController.ViewModel);
                }
            }
        }
    }
}
