/*
 * Downloads a URI to a path asynchronously, reporting progress as an int.
 */
using System;
using System.Threading.Tasks;

namespace DYMO.Application.AllPlatforms.Interfaces
{
    public interface IFileDownloader
    {
        Task DownloadFile(string sourceUri, string destPath, Action<int> progressCallback);
    }
}
