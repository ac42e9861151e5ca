using System;

namespace DYMO.WebApi.Server.Services
{
    public static class Crypto
    {
        /// <summary>
        /// The serial number of the certificate the service serves HTTPS with, set by DYMO_WEBAPI_CERT_SERIAL; with
        /// none set no certificate matches and the service serves plain HTTP.
        /// </summary>
        public static string ExchangeSerial => Environment.GetEnvironmentVariable("DYMO_WEBAPI_CERT_SERIAL") ?? string.Empty;
    }
}
