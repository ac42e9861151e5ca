using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using DYMO.WebApi.Host.Common;
using DYMO.WebApi.Server.Services;

namespace DYMO.WebApi.Mac.Host
{
    /// <summary>
    /// Starts the web service: the log file in the log folder, the service's certificate handed to Firefox where the
    /// store holds one, then the service on the first free port.
    /// </summary>
    static class MainClass
    {
        static void Main(string[] args)
        {
            string logFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify), "Library", "DYMOConnect");
            Directory.CreateDirectory(logFolder);
            Logger.Instance.Setup(Path.Combine(logFolder, "DYMOWebService.log"));

            X509Certificate2 certificate = CertificateHelpers.FindCertificates(StoreLocation.LocalMachine, StoreName.My, Crypto.ExchangeSerial).FirstOrDefault();
            if (certificate != null)
            {
                Firefox.Setup(certificate);
            }

            DYMOWebAPIService.Instance.HostService(args);
        }
    }
}
