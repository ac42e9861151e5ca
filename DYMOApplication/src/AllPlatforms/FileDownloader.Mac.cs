/*
 * Wraps WebClient's event-based file download in an awaitable Task. DownloadFile attaches one
 * handler that forwards progress percentages and another that completes or faults a
 * TaskCompletionSource, then starts the download and awaits that source's task.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.Application.AllPlatforms
{
    [DYMOExport(typeof(IFileDownloader), false)]
    public class FileDownloader : IFileDownloader
    {
        #region Constructor

        public FileDownloader()
        {

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Completes when DownloadFileCompleted fires. Progress arrives as a percentage from 0 to
        /// 100 through progressCallback.
        /// </summary>
        public async Task DownloadFile(string sourceUri, string destPath, Action<int> progressCallback)
        {
            WebClient Client = new WebClient();
            TaskCompletionSource<object> myTcs = new TaskCompletionSource<object>();

            // The callback runs on whatever thread WebClient raises the event on.
            Client.DownloadProgressChanged += (s, a) =>
            {
                progressCallback(a.ProgressPercentage);
            };

            // The completion event settles the task exactly once: an error from the transfer is
            // stored with SetException and is rethrown at the await below, otherwise SetResult
            // lets the await finish normally.
            Client.DownloadFileCompleted += (s, a) =>
            {
                if (a.Error != null)
                    myTcs.SetException(a.Error);
                else
                    myTcs.SetResult(null);
            };

            // Both handlers are attached before the download starts, so no early event is missed;
            // a malformed sourceUri makes the Uri constructor throw here, which faults the
            // returned task.
            Client.DownloadFileAsync(new Uri(sourceUri), destPath);

            await myTcs.Task;
        }

        #endregion

    }
}
