/*
 * Shows macOS file panels as sheets on the main window and asks for confirmations through
 * IDesktopUserInteractionService. Each browse method turns the sheet's callback into a task via
 * TaskCompletionSource. The task resolves to the chosen path, or to an empty string when the user
 * cancels.
 */
using AppKit;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using Foundation;
using DYMO.DCDesktop.Interfaces;

namespace DYMO.DCDesktop.Mac.Helpers
{
	[DYMOExport(typeof(IUserInteractionHelper))]
    public class UserInteractionHelper : IUserInteractionHelper
    {
		public Task<string> BrowseForOpenFile(string defaultExt, string filter)
		{
			var panel = new NSOpenPanel();
			panel.CanChooseFiles = true;
			panel.CanChooseDirectories = false;
			panel.AllowedFileTypes = ParseFilterStringForExtensions(filter);

            TaskCompletionSource<string> completionSource = new TaskCompletionSource<string>();
            try
            {
                panel.BeginSheet(NSApplication.SharedApplication.MainWindow, nResult =>
                {
                    // A response of 1 is the OK button; any other response resolves to an empty
                    // string.
                    if (nResult == 1)
                    {
                        completionSource.SetResult(panel.Url.Path);
                    }
                    else
                    {
                        completionSource.SetResult(String.Empty);
                    }
                });
            }
            catch (Exception)
            {
                // If the sheet cannot be started, the task still completes with an empty string
                // rather than faulting.
                completionSource.TrySetResult(String.Empty);
            }
            return completionSource.Task;
		}

		private string[] ParseFilterStringForExtensions(string filter)
		{
			// Every dot followed by letters or digits counts as an extension. For example, "Labels
			// (*.dymo;*.label)|*.dymo;*.label" yields "dymo" and "label" once each after Distinct,
			// and a bare dot yields an empty string.
			var regex = new Regex($@"\.[a-zA-Z0-9]*");
			var regexResults = regex.Matches(filter);
			var filterExtensions = regexResults.Cast<Match>().Select(m => m.Value.Substring(1)).Distinct().ToArray();
			return filterExtensions;
		}

        public Task<string> BrowseForSaveFile(string defaultExt, string filter)
        {
            var panel = new NSSavePanel();

            // The save panel always restricts to the "dymo" type, whatever defaultExt and filter
            // say. Unlike the open panel, a failure to begin the sheet is not caught here.
            panel.AllowedFileTypes = new string[]
            {
                ".dymo".Replace(".", "")
            };

            TaskCompletionSource<string> completionSource = new TaskCompletionSource<string>();
            panel.BeginSheet(NSApplication.SharedApplication.MainWindow, nResult =>
            {
                if (nResult == 1)
                {
                    completionSource.SetResult(panel.Url.Path);
                }
                else
                {
                    completionSource.SetResult(String.Empty);
                }
            });
            return completionSource.Task;
        }

        public async Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText)
        {
            var serviceMBox = ServiceLocator.Instance.CreateServiceFromInterface<IDesktopUserInteractionService>().Value;
            var result = await serviceMBox.ShowOKCancelBox(title, message, okText, cancelText);
            // Any result other than DYMOMessageBoxResult.OK gives false.
            return result == DYMOMessageBoxResult.OK;
        }

        public Task<DYMOPromptResult> PromptAsync(string message, string title, string okText, string cancelText, string placeholder)
        {
            var res = new DYMOPromptResult(false, "Hello World");
            return Task.FromResult(res);
        }

        public void ShowSuccess(string message)
        {

        }
    }
}
