/*
 * Hosts a local web API through a singleton that is created on first access, and serves it over
 * HTTPS when a matching certificate is found. The constructor initializes the DYMO SDK and sets
 * the stored process id to -1 to mean no server is running. HostService reads port settings from
 * command-line arguments and picks a free port. It then records the current process id, builds the
 * host and runs it, blocking until shutdown. CreateHostBuilder takes the listen address as its
 * first argument and sets Kestrel limits, the certificate and the Startup pipeline. StopService
 * works on the host that HostService kept.
 */
using DYMO.WebApi.Host.Common;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Http.Extensions;
using DYMO.LabelAPI.Helpers;
using System.Diagnostics;
using DYMO.LabelAPI.Models;
using System.IO;

namespace DYMO.WebApi.Server.Services
{
    public class DYMOWebAPIService
    {
        /// <summary>
        /// Listen address used when Settings.Default.ServiceIp is null; being loopback, only
        /// clients on the same machine can connect.
        /// </summary>
        const string SERVICE_IP = "127.0.0.1";
        /// <summary>
        /// Set by HostService; while it is null, StopService returns without doing anything.
        /// </summary>
        IHost buildHost = null;

        /// <summary>
        /// args[0] must hold the IP address to listen on and port the TCP port; the remaining args
        /// go to the default builder's configuration.
        /// </summary>
        public static IHostBuilder CreateHostBuilder(string[] args, int port)
        {
            var rtnBuilder = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder(args)
                .ConfigureServices((context, services) =>
                {
                    // Values from the "Kestrel" configuration section are bound to the server
                    // options; the ConfigureKestrel code below also writes to these options.
                    services.Configure<KestrelServerOptions>(context.Configuration.GetSection("Kestrel"));
                    
                    services.AddCors(o => o.AddPolicy("CorsPolicy", builder =>
                    {
                        builder.AllowAnyOrigin()
                            .AllowAnyMethod()
                            .AllowAnyHeader();
                    }));

                    
                }).ConfigureWebHostDefaults(webBuilder =>
                {
                    

                    webBuilder.ConfigureKestrel(serverOptions =>
                    {
                        // IPAddress.Parse throws FormatException when args[0] is not a valid
                        // address.
                        var address = System.Net.IPAddress.Parse(args[0]);

                        serverOptions.Limits.MaxConcurrentConnections = 100;
                        serverOptions.Limits.MaxConcurrentUpgradedConnections = 100;
                        serverOptions.Limits.MaxRequestBodySize = long.MaxValue;
                        // A client sending a request body slower than 100 bytes per second, once
                        // the 10-second grace period has passed, gets its connection dropped;
                        // responses follow the same rule.
                        serverOptions.Limits.MinRequestBodyDataRate =
                            new MinDataRate(bytesPerSecond: 100,
                                gracePeriod: TimeSpan.FromSeconds(10));
                        serverOptions.Limits.MinResponseDataRate=
                            new MinDataRate(bytesPerSecond: 100,
                                gracePeriod: TimeSpan.FromSeconds(10));

                        serverOptions.Listen(address, port, (ListenOptions) =>
                        {
                            string serial = Crypto.ExchangeSerial;
                            // The certificate is looked up by serial in the machine's personal
                            // store; when none matches, UseHttps is skipped and the endpoint
                            // serves plain HTTP.
                            var certs = CertificateHelpers.FindCertificates(StoreLocation.LocalMachine, StoreName.My, serial);
                            if (certs.Any())
                            {
                                ListenOptions.UseHttps(certs.First());
                            }

                            //check if windows
                            if (System.Environment.OSVersion.VersionString.Contains("Windows"))
                            {
                                // On Windows the endpoint accepts only HTTP/1.x, not HTTP/2.
                                ListenOptions.Protocols = HttpProtocols.Http1;
                            }
                        });
                        serverOptions.Limits.KeepAliveTimeout = TimeSpan.FromMinutes(2);
                        serverOptions.Limits.RequestHeadersTimeout = TimeSpan.FromMinutes(1);
                    });

                    webBuilder.UseStartup<Startup>();
                    

                });

            //check if windows
            if (System.Environment.OSVersion.VersionString.Contains("Windows"))
            {
                // Makes the executable's folder the content root, so relative content paths
                // resolve there and not against the working directory.
                using (ProcessModule mainModule = Process.GetCurrentProcess().MainModule)
                { 
                    {
                        rtnBuilder.UseContentRoot(Path.GetDirectoryName(mainModule?.FileName));
                    }
                }
            }
            return rtnBuilder;
        }

        DYMOWebAPIService()
        {
            Settings.Default.Pid = -1;
            try
            {
                //Initialize sdk
                DymoSDK.App.Init();
                // Check for windows
                if (System.Environment.OSVersion.VersionString.Contains("Windows"))
                {
                    DYMOSDKHelper.ForceLoadPrintingSupportx86 = true;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so Instance still returns a usable object
                // when SDK setup fails.
                SaveLog("Init SDK exception: " + ex.Message);
                System.Diagnostics.Trace.TraceError("SDK Init Error: " + ex.ToString());
            }
        }

        static DYMOWebAPIService _instance;
        /// <summary>
        /// The first read constructs the service, which runs the SDK initialization; later reads
        /// return that same object.
        /// </summary>
        public static DYMOWebAPIService Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DYMOWebAPIService();
                return _instance;
            }
        }

        public void HostService(string[] args)
        {
            if (Settings.Default.Pid != -1)
            {
                Trace.TraceInformation("Server is already running.");
            }

            Trace.TraceInformation("##### Start configuration builder");
            var builder = new ConfigurationBuilder()
                    .AddCommandLine(args);
            var config = builder.Build();

            Trace.TraceInformation("##### Get ports values");
            // Read from arguments such as "--startPort 41951"; if an argument is absent, the port
            // comes from settings and the range defaults to 41951 to 41960.
            var defaultPort = (int)config.GetValue(typeof(int), "defaultPort", Settings.Default.PortNumber);
            var startPort = (int)config.GetValue(typeof(int), "startPort", 41951);
            var endPort = (int)config.GetValue(typeof(int), "endPort", 41960);

            Trace.TraceInformation("##### Check port availability");
            var port = AvailablePort.Get(defaultPort, startPort, endPort);

            // A port of 0 from AvailablePort.Get is treated as no free port in the range, and the
            // method returns without hosting.
            if (port == 0)
            {
                Console.WriteLine("No available port found.\n");
                Console.WriteLine("Usage: server --defaultPort NNNN --startPort NNNN --endPort NNNN");
                Logger.Instance.LogException("No available port found.", null);
                return;
            }

            Trace.TraceInformation("#### Current Process ID: " + Settings.Default.Pid.ToString());
            Settings.Default.Pid = Process.GetCurrentProcess().Id;
            Trace.TraceInformation("##### Process ID: " + Settings.Default.Pid.ToString());

            try
            {
                // The address is passed as the only argument, which CreateHostBuilder reads as
                // args[0].
                var hostBuilder = CreateHostBuilder(new string[] { (Settings.Default.ServiceIp == null) ? SERVICE_IP : Settings.Default.ServiceIp }, port);
                buildHost = hostBuilder.Build();

                Trace.TraceInformation("#### Before HostBuilder.Run()");
                // Run blocks this thread until the host shuts down, for example after StopService.
                buildHost.Run();
            }
            catch (Exception e)
            {
                SaveLog(e.ToString());
                System.Diagnostics.Trace.TraceError("HOSTSERVICE: " + e.Message);
                Logger.Instance.LogException("Failed Creating Host", e);
                throw e;
            }
        }

        /// <summary>
        /// Appends one line to LogFile.txt, which is resolved against the current working
        /// directory; any write error is ignored, so logging never throws.
        /// </summary>
        private void SaveLog(string msg)
        {
            try
            {
                string path = "LogFile.txt";
                File.AppendAllText(path, msg + Environment.NewLine);
            }
            catch (Exception ex)
            {
            }
        }

        public void StopService(string[] args)
        {
            Trace.TraceInformation("#### Stop service");
            if (buildHost == null)
                return;
            try
            {
                // Asks the running host to shut down, which lets the Run call in HostService
                // return.
                buildHost.StopAsync();
                Settings.Default.Pid = -1;
            }
            catch (Exception e)
            {
                Trace.TraceInformation("#### Exception stopping service: "+e.Message); ;
                Logger.Instance.LogException("Failed Creating Host", e);
                throw e;
            }
        }
    }
}
