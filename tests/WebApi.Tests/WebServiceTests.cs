using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Xml.Linq;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.WebApi.Host.Common;
using DYMO.WebApi.Mac.Host;
using DYMO.WebApi.Models;
using DYMO.WebApi.Server.Services;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Hosting;
using SkiaSharp;
using Xunit;

namespace WebApi.Tests
{
    /// <summary>
    /// The web service as its host joins it: DYMOWebAPIService (which starts the SDK) builds the host with Startup and
    /// the controllers, here on a test server. HOME and the print folder are folders of the tests' own.
    /// </summary>
    public class WebServiceFactory : IDisposable
    {
        readonly IHost _host;

        public WebServiceFactory()
        {
            Home = Path.Combine(Path.GetTempPath(), "webapi-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", Home);
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify));
            _ = DYMOWebAPIService.Instance;
            _host = DYMOWebAPIService.CreateHostBuilder(new[] { "127.0.0.1" }, 0).ConfigureWebHost(web => web.UseTestServer()).Start();
        }

        public string Home { get; }

        public HttpClient CreateClient() => _host.GetTestClient();

        public void Dispose()
        {
            _host.Dispose();
            Directory.Delete(Home, true);
        }
    }

    public class WebServiceTests : IClassFixture<WebServiceFactory>
    {
        const string Dls = "/DYMO/DLS/Printing/";
        const string Addin = "/api/addin/";
        /// <summary>The sample label of DefaultLabel, unescaped.</summary>
        static readonly string LabelXml = WebUtility.HtmlDecode(DefaultLabel.DefaultLabelXml);

        readonly WebServiceFactory _factory;
        readonly HttpClient _client;
        readonly string _prints;

        public WebServiceTests(WebServiceFactory factory)
        {
            _factory = factory;
            _client = factory.CreateClient();
            _prints = Path.Combine(factory.Home, "prints-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("DYMO_PRINT_OUTPUT", _prints);
        }

        HttpResponseMessage Post(string route, params (string, string)[] form) =>
            _client.PostAsync(route, new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)))).Result;

        JsonNode PostJson(string route, object body) => JsonNode.Parse(_client.PostAsJsonAsync(route, body).Result.Content.ReadAsStringAsync().Result);

        JsonNode Get(string route) => JsonNode.Parse(_client.GetStringAsync(route).Result);

        static SKBitmap Png(string base64) => SKBitmap.Decode(Convert.FromBase64String(base64));

        static int DarkPixels(SKBitmap bitmap) => bitmap.Pixels.Count(p => p.Alpha > 128 && p.Red < 100);

        /// <summary>The label of LabelXml with its text object's text, as a printer of that resolution prints it.</summary>
        static byte[] Printed(string text, float dpi)
        {
            DYMOLabel label = DYMOLabel.FromXml(LabelXml);
            var textObject = label.LayoutManager.LabelObjects.OfType<ITextObject>().Single();
            textObject.FormattedText.SetString(text, textObject.FormattedText.AllTextSpans.First().FontInfo);
            return LabelRenderer.RenderToPng(label, dpi, 0);
        }

        string[] PrintedFiles() => Directory.Exists(_prints) ? Directory.GetFiles(_prints).OrderBy(f => f).ToArray() : new string[0];

        [Fact]
        public void HostServiceStartsOnTheFirstFreePortAndAnswersTheStatus()
        {
            var taken = new TcpListener(IPAddress.Loopback, 0);
            taken.Start();
            int port = ((IPEndPoint)taken.LocalEndpoint).Port;
            var service = DYMOWebAPIService.Instance;
            var host = new Thread(() =>
            {
                try { service.HostService(new[] { "--defaultPort", port.ToString(), "--startPort", port.ToString(), "--endPort", (port + 1).ToString() }); }
                catch (Exception) { }
            });
            host.Start();
            try
            {
                using var client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + (port + 1)) };
                string status = null;
                for (int i = 0; i < 100 && status == null; i++)
                {
                    try { status = client.GetStringAsync(Dls + "StatusConnected").Result; }
                    catch (AggregateException) { Thread.Sleep(100); }
                }
                Assert.Equal("true", status);
                Assert.Equal("true", client.GetStringAsync(Addin + "checkApiStatus").Result);
                Assert.Equal(Process.GetCurrentProcess().Id, Settings.Default.Pid);
            }
            finally
            {
                service.StopService(null);
                host.Join(10000);
                taken.Stop();
            }
            Assert.Equal(-1, Settings.Default.Pid);
        }

        [Fact]
        public void PrintersAreListedAsXmlAndJsonWithThe550AndItsRoll()
        {
            var xml = XElement.Parse(_client.GetStringAsync(Dls + "GetPrinters").Result);
            Assert.Equal(new[] { "LabelWriterPrinter", "LabelWriterPrinter", "TapePrinter", "LabelWriterPrinter", "LabelWriterPrinter", "TapePrinter", "LabelWriterPrinter" }, xml.Elements().Select(e => e.Name.LocalName));
            Assert.Equal("DYMO LabelWriter 550", xml.Elements().ElementAt(1).Element("Name").Value);
            Assert.Equal("False", xml.Element("TapePrinter").Element("IsAutoCutSupported").Value);

            var json = Get(Addin + "get-printers");
            Assert.True((bool)json["status"]);
            Assert.Equal("TapePrinter", (string)json["responseValue"][2]["printerType"]);

            Assert.Equal("true", _client.GetStringAsync(Dls + "Is550Printer?printerName=DYMO LabelWriter 550").Result);
            Assert.Equal("false", _client.GetStringAsync(Dls + "Is550Printer?printerName=DYMO LabelWriter 450").Result);
            Assert.Equal("Address30251", (string)Get(Dls + "GetConsumableInfoIn550Printer?printerName=DYMO LabelWriter 550")["name"]);

            var papers = Get(Addin + "get-consumables-printer/DYMO LabelWriter 550")["responseValue"].AsArray().Select(p => (string)p["name"]);
            Assert.Contains("Address30251", papers);
            Assert.DoesNotContain("6MMX7M-TAPE BLACK/WHITE", papers);
        }

        [Fact]
        public void OpenLabelFileReturnsTheSavedLabelsXml()
        {
            string file = Path.Combine(_factory.Home, "open.dymo");
            File.WriteAllText(file, LabelXml);

            string xml = _client.GetStringAsync(Dls + "OpenLabelFile?fileName=" + Uri.EscapeDataString(file)).Result;

            Assert.Contains("<LabelName>Address30251</LabelName>", xml);
            Assert.Contains("<Text>ABC</Text>", xml);
            Assert.Contains("> </Color>", xml);
        }

        [Fact]
        public void RenderLabelReturnsThePreviewPng()
        {
            var response = Post(Dls + "RenderLabel", ("labelXml", LabelXml), ("renderParamsXml", "<LabelRenderParams><PngUseDisplayResolution>True</PngUseDisplayResolution></LabelRenderParams>"));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            byte[] png = Convert.FromBase64String(JsonSerializer.Deserialize<string>(response.Content.ReadAsStringAsync().Result));
            Assert.Equal(Printed("ABC", 96), png);
        }

        [Fact]
        public void AddinPreviewsTheDefaultLabelItsNewTextAndAnotherLabelType()
        {
            var model = Get(Addin + "get-default-label/LabelWriterPrinter")["responseValue"];
            Assert.Equal("Address30251", (string)model["label"]["name"]);
            Assert.StartsWith("<?xml", (string)model["label"]["xml"]);
            Assert.True(DarkPixels(Png((string)model["label"]["preview"])) > 0);
            var tape = Get(Addin + "get-default-label/TapePrinter")["responseValue"]["label"];
            Assert.Equal("12MMX7M BLK/WHI BL1", (string)tape["name"]);
            Assert.Contains("<ContinuousLayoutManager>", (string)tape["xml"]);

            var preview = PostJson(Addin + "preview-label", new { label = new { xml = LabelXml }, newData = new { textSpans = new[] { new { text = "Hello " }, new { text = "world" } } } });
            Assert.True((bool)preview["status"]);
            Assert.Contains("<Text>Hello world</Text>", (string)preview["responseValue"]["label"]["xml"]);
            Assert.Equal("LabelWriterPrinter", (string)preview["responseValue"]["label"]["compatiblePrinterType"]);
            Assert.Equal(Printed("Hello world", 96), Convert.FromBase64String((string)preview["responseValue"]["label"]["preview"]));

            var changed = PostJson(Addin + "update-to-consumable", new { currentLabelXml = LabelXml, newLabelName = "Address1982991" })["responseValue"];
            Assert.Equal("Address1982991", (string)changed["name"]);
            Assert.Contains("<LabelName>Address1982991</LabelName>", (string)changed["xml"]);
            Assert.True(DarkPixels(Png((string)changed["preview"])) > 0);
        }

        [Fact]
        public void PrintLabelPrintsOneLabelPerRecordOfTheLabelSetAndTheCopiesOfPrintParams()
        {
            string set = "<LabelSet><LabelRecord><ObjectData Name=\"ITextObject1\">First record</ObjectData></LabelRecord>"
                + "<LabelRecord><ObjectData Name=\"ITextObject1\">Second record</ObjectData></LabelRecord></LabelSet>";

            var response = Post(Dls + "PrintLabel", ("printerName", "DYMO LabelWriter 450"), ("labelXml", LabelXml), ("labelSetXml", set),
                ("printParamsXml", "<LabelWriterPrintParams><Copies>1</Copies><PrintQuality>BarcodeAndGraphics</PrintQuality></LabelWriterPrintParams>"));

            Assert.Equal("true", response.Content.ReadAsStringAsync().Result);
            string[] printed = PrintedFiles();
            Assert.Equal(2, printed.Length);
            Assert.Equal(Printed("First record", 300), File.ReadAllBytes(printed[0]));
            Assert.Equal(Printed("Second record", 300), File.ReadAllBytes(printed[1]));

            response = Post(Dls + "PrintLabel2", ("printerName", "DYMO LabelManager PnP"), ("labelXml", LabelXml),
                ("printParamsXml", "<TapePrintParams><Copies>2</Copies><TapeCutMode>ChainMarks</TapeCutMode></TapePrintParams>"));

            Assert.Equal("true", response.Content.ReadAsStringAsync().Result);
            Assert.Equal(4, PrintedFiles().Length);
        }

        [Fact]
        public void BrowserPreflightToPrintLabelIsAllowedFromThePrivateNetwork()
        {
            var preflight = new HttpRequestMessage(HttpMethod.Options, Dls + "PrintLabel");
            preflight.Headers.Add("Origin", "https://labels.example.com");
            preflight.Headers.Add("Access-Control-Request-Method", "POST");
            preflight.Headers.Add("Access-Control-Request-Private-Network", "true");

            var response = _client.SendAsync(preflight).Result;

            Assert.True(response.Headers.TryGetValues("Access-Control-Allow-Private-Network", out var allowed));
            Assert.Equal("true", allowed.Single());
        }

        [Fact]
        public void AddinPrintLabelPrintsTheCopiesAndSetsTheCounters()
        {
            string counter = "<CounterObject><Name>Counter1</Name><StartAt>1</StartAt><Increment>1</Increment>"
                + "<ObjectLayout><DYMOPoint><X>0.3</X><Y>0.75</Y></DYMOPoint><Size><Width>1.2</Width><Height>0.25</Height></Size></ObjectLayout></CounterObject>";

            var result = PostJson(Addin + "print-label", new { label = new { xml = LabelXml.Replace("</TextObject>", "</TextObject>" + counter) }, printerName = "DYMO LabelWriter 550", copies = 3 });

            Assert.True((bool)result["status"]);
            Assert.Equal(3, PrintedFiles().Length);
            Assert.Contains("<StartAt>3</StartAt>", (string)result["responseValue"]["label"]["xml"]);
        }

        [Fact]
        public void SaveLabelWritesTheDymoFileUnderTheDocumentsFolder()
        {
            var result = PostJson(Addin + "save-label", new { label = new { xml = LabelXml, name = "My Address/1" } });

            string expected = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DYMO Label", "Labels", "MyAddress1.dymo");
            Assert.True((bool)result["status"]);
            Assert.Equal(expected, (string)result["responseValue"]["label"]["filePath"]);
            Assert.Equal("Address30251", DYMOLabel.Load(expected).LabelName);
        }

        /// <summary>A local image, by path or file URI, and a remote one (here from a server of the test's own) come back
        /// as their bytes; a remote answer that is no image is refused.</summary>
        [Fact]
        public void LoadImageAsPngBase64ReturnsALocalOrRemoteImagesBytes()
        {
            string file = Path.Combine(_factory.Home, "image.png");
            File.WriteAllBytes(file, Printed("Image", 96));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            new Thread(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var context = server.GetContext();
                    bool image = context.Request.Url.AbsolutePath == "/image.png";
                    context.Response.ContentType = image ? "image/png" : "text/plain";
                    context.Response.OutputStream.Write(image ? File.ReadAllBytes(file) : System.Text.Encoding.UTF8.GetBytes("Some notes"));
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();

            foreach (string uri in new[] { file, new Uri(file).AbsoluteUri, url + "image.png" })
            {
                var base64 = JsonSerializer.Deserialize<string>(_client.GetStringAsync(Dls + "LoadImageAsPngBase64?imageUri=" + Uri.EscapeDataString(uri)).Result);
                Assert.Equal(File.ReadAllBytes(file), Convert.FromBase64String(base64));
            }
            var notes = _client.GetAsync(Dls + "LoadImageAsPngBase64?imageUri=" + Uri.EscapeDataString(url + "notes.txt")).Result;
            Assert.Equal(HttpStatusCode.BadRequest, notes.StatusCode);
            Assert.Equal("Unsupported image file.", notes.Content.ReadAsStringAsync().Result);
        }

        [Theory]
        [InlineData("RenderLabel", "labelXml=<DesktopLabel><DYMOLabel", "Unexpected end of file")]
        [InlineData("RenderLabel", "labelXml=<DesktopLabel/>", "No DYMOLabel element in the label XML.")]
        [InlineData("RenderLabel", "renderParamsXml=<LabelRenderParams/>", "Invalid params collection.")]
        [InlineData("PrintLabel", "labelXml=<DesktopLabel><DYMOLabel&printerName=DYMO LabelWriter 450", "Error printing label. Exception: Unexpected end of file")]
        [InlineData("PrintLabel", "labelXml=LABEL&printerName=No such printer", "Error printing label. Exception: No printer named \"No such printer\".")]
        [InlineData("PrintLabel", "labelXml=LABEL&printerName=DYMO LabelWriter 450&printParamsXml=<LabelWriterPrintParams><Copies>two</Copies></LabelWriterPrintParams>", "Error printing label. Exception: There is an error in XML document")]
        [InlineData("PrintLabel2", "labelXml=LABEL", "Invalid form collection, verify the parameters.")]
        [InlineData("OpenLabelFile?fileName=/nowhere/label.dymo", null, "Could not find a part of the path")]
        [InlineData("LoadImageAsPngBase64?imageUri=/nowhere/image.png", null, "Could not find a part of the path")]
        [InlineData("Is550Printer", null, "Printer name is not provided.")]
        [InlineData("GetConsumableInfoIn550Printer", null, "Printer name is not provided.")]
        public void DlsAnswersBadRequestWithTheMessage(string route, string form, string message)
        {
            var response = form == null
                ? _client.GetAsync(Dls + route).Result
                : Post(Dls + route, form.Split('&').Select(f => (f.Substring(0, f.IndexOf('=')), f.Substring(f.IndexOf('=') + 1).Replace("LABEL", LabelXml))).ToArray());

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.StartsWith(message, response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void AddinTellsErrorsInTheResponse()
        {
            var preview = PostJson(Addin + "preview-label", new { label = new { xml = "<DesktopLabel><DYMOLabel" } });
            Assert.StartsWith("Unexpected end of file", (string)preview["error"]);

            var update = PostJson(Addin + "update-to-consumable", new { currentLabelXml = LabelXml });
            Assert.False((bool)update["status"]);
            Assert.Equal("parameters are missing", (string)update["error"]);

            var papers = Get(Addin + "get-consumables-printer/No such printer");
            Assert.False((bool)papers["status"]);
            Assert.Equal("No labels found for No such printer", (string)papers["error"]);

            var print = PostJson(Addin + "print-label", new { label = new { xml = LabelXml }, printerName = "No such printer", copies = 1 });
            Assert.False((bool)print["status"]);
            Assert.Equal("No printer named \"No such printer\".", (string)print["error"]);
        }

        [Fact]
        public void LoggerWritesEntriesAndEachCauseToTheLogFile()
        {
            string log = Path.Combine(_factory.Home, "DYMOWebService.log");

            Logger.Instance.Setup(log);
            Logger.Instance.LogInfo("Printer list asked");
            Logger.Instance.LogException("Print failed", new Exception("outer", new IOException("inner")));

            string text = File.ReadAllText(log);
            Assert.Contains("Information: 0 : Printer list asked", text);
            Assert.Contains("Error: 0 : Print failed: outer", text);
            Assert.Contains("Error: 0 : Print failed: inner", text);
            Assert.Contains("DateTime=", text);
        }

        [Fact]
        public void LogTraceListenerDropsTheOlderHalfBeforeTheFileOutgrowsItsMaximum()
        {
            string log = Path.Combine(_factory.Home, "small.log");
            var listener = new LogTraceListener(log, "small", TraceOptions.None, 100);

            for (int i = 0; i < 10; i++)
            {
                listener.WriteLine("entry " + i + new string('.', 12));
            }

            string text = File.ReadAllText(log);
            Assert.True(text.Length <= 100);
            Assert.EndsWith("entry 9............\n", text);
            Assert.DoesNotContain("entry 0", text);
        }

        [Fact]
        public void FirefoxSetupTurnsOnEnterpriseRootsInEachProfileAndCleanupTurnsThemOff()
        {
            string profiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library", "Application Support", "Firefox", "Profiles");
            string userJs = Path.Combine(profiles, "default", "user.js");
            Directory.CreateDirectory(Path.GetDirectoryName(userJs));
            File.WriteAllText(userJs, "user_pref(\"browser.startup.page\", 3);\n\n");
            using var key = ECDsa.Create();
            using var certificate = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256).CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));

            Firefox.Setup(certificate);
            Firefox.Setup(certificate);

            Assert.Equal(new[] { "user_pref(\"browser.startup.page\", 3);", "user_pref(\"security.enterprise_roots.enabled\",true/*REQUIRED_BY_DLS*/);" }, File.ReadAllLines(userJs));

            Firefox.Cleanup();

            Assert.Equal(new[] { "user_pref(\"browser.startup.page\", 3);" }, File.ReadAllLines(userJs));
        }
    }
}
