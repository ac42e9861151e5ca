/*
 * Lists camera devices, starts one by name, stops it, exposes a view object and returns a Base64
 * image, optionally from a file.
 */
using System.Collections.Generic;

namespace DYMO.Application.AllPlatforms.Interfaces
{
    public interface ICameraHelper
    {
        IEnumerable<string> GetCameraDevices();
        object GetCameraView();
        void Start(string deviceName);
        void Stop();

        string GetBase64Image(string filePath = "");
    }
}
