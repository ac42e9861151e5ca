using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace DYMO.WebApi.Server.Services
{
    public static class CertificateHelpers
    {
        /// <summary>
        /// The certificates of a store with the given serial number. A store that can't be opened (LocalMachine\My
        /// on Linux) holds none.
        /// </summary>
        public static IEnumerable<X509Certificate2> FindCertificates(StoreLocation location, StoreName name, string serial)
        {
            try
            {
                using (var store = new X509Store(name, location))
                {
                    store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                    return store.Certificates.Find(X509FindType.FindBySerialNumber, serial, false);
                }
            }
            catch (CryptographicException)
            {
                return new X509Certificate2Collection();
            }
        }
    }
}
