using System.Linq;
using System.Net.NetworkInformation;

namespace DYMO.WebApi.Server.Services
{
    /// <summary>
    /// Picks the port the service listens on.
    /// </summary>
    public static class AvailablePort
    {
        /// <summary>
        /// Returns defaultPort when nothing listens on it, else the first free port from startPort to endPort, else 0.
        /// </summary>
        public static int Get(int defaultPort, int startPort, int endPort)
        {
            var used = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Select(e => e.Port).ToHashSet();
            if (!used.Contains(defaultPort))
            {
                return defaultPort;
            }
            for (int port = startPort; port <= endPort; port++)
            {
                if (!used.Contains(port))
                {
                    return port;
                }
            }
            return 0;
        }
    }
}
