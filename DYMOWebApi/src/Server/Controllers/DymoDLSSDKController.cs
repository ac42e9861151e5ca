/*
 * Exposes an HTTP API under DYMO/DLS/Printing that wraps the DYMO SDK's DymoPrinter and DymoLabel
 * singletons. It lists printers as XML, loads label files, prints or previews label XML sent as
 * form data, reads images from a path or an HTTP URL, and queries 550-series printers. Label XML
 * is loaded into the shared _labelInstance and then printed, rendered or read back, so each load
 * and the use that follows it happen as a pair within one request. Before loading, incoming label
 * XML gets an XML declaration if it has none, and self-closing Color elements are given a
 * one-space body. Most failures come back as 400 responses that carry the exception message.
 */
using DymoSDK.Enums;
using DymoSDK.Implementations;
using DymoSDK.Interfaces;
using DYMO.WebApi.Server.DLSSDKParams;
using DYMO.WebApi.Server.Extensions;
using DYMO.WebApi.Server.FromFormParams;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Serialization;

namespace DYMO.WebApi.Server.Controllers
{
    /// <summary>
    /// The controller that uses the DYMO SDK.
    /// </summary>
    [EnableCors("CorsPolicy")]
    [ApiController]
    [Route("DYMO/DLS/Printing")]
    public class DymoDLSSDKController : ControllerBase
    {
        /// <summary>
        /// Label object that OpenLabelFile, PrintLabel, PrintLabel2 and RenderLabel load into and
        /// then read from; each load replaces what was loaded before, so XMLContent or the preview
        /// must be read after the load in the same request.
        /// </summary>
        private readonly DymoLabel _labelInstance;

        /// <summary>
        /// Constructor of the controller.
        /// </summary>
        public DymoDLSSDKController()
        {
            if (_labelInstance == null)
            {
                // The cast to the concrete DymoLabel gives access to members used below, such as
                // XMLContent and LoadLabelFromFilePath.
                _labelInstance = DymoSDK.Implementations.DymoLabel.Instance as DymoSDK.Implementations.DymoLabel;
            }
        }

        /// <summary>
        /// Get the list of printers currently connected to the computer.
        /// </summary>
        /// <returns>The list of printers in XML format, if any</returns>
        [HttpGet]
        [Route("GetPrinters")]
        public IActionResult GetPrinters()
        {
            IEnumerable<IPrinter> printers = DymoPrinter.Instance.GetPrinters();
            string printersXML = GetPrintersXML(printers);

            // A non-null list gives 200 with the XML string, even when it is empty; an empty list
            // yields only the Printers root element.
            if (printers != null) return Ok(printersXML);

            return BadRequest();
        }

        /// <summary>
        /// Converts the printers list into an XML string.
        /// </summary>
        /// <param name="printers"></param>
        /// <returns>The printers list serialized as an XML string</returns>
        private string GetPrintersXML(IEnumerable<IPrinter> printers) {
            // The XML is built in memory through a writer appended to the document's navigator,
            // and InnerXml is read only after the using block has closed that writer.
            XmlDocument xmlDoc = new XmlDocument();

            using (XmlWriter xmlWriter = xmlDoc.CreateNavigator().AppendChild())
            {
                xmlWriter.WriteStartElement("Printers");

                foreach (IPrinter printer in printers)
                {
                    // Each printer becomes an element named after its PrinterType, so that value
                    // must be a valid XML name; a tape printer gives, for example,
                    // <TapePrinter><Name>…</Name>…<IsAutoCutSupported>True</IsAutoCutSupported></TapePrinter>,
                    // because bool.ToString writes True or False.
                    xmlWriter.WriteStartElement(printer.PrinterType);
                    xmlWriter.WriteElementString("Name",        printer.Name);
                    xmlWriter.WriteElementString("ModelName",   printer.DriverName);
                    xmlWriter.WriteElementString("IsConnected", printer.IsConnected.ToString());
                    xmlWriter.WriteElementString("IsLocal",     printer.IsLocal.ToString());

                    // Only the exact string TapePrinter gets the auto-cut flag; every other type
                    // gets IsTwinTurbo instead.
                    if (printer.PrinterType == "TapePrinter")
                    {
                        xmlWriter.WriteElementString("IsAutoCutSupported", printer.IsAutoCutSupported.ToString());
                    }
                    else
                    {
                        xmlWriter.WriteElementString("IsTwinTurbo", printer.IsTwinTurbo.ToString());
                    }

                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteEndElement();
            }

            return xmlDoc.InnerXml;
        }

        /// <summary>
        /// Loads the contents of a label file in the system.
        /// </summary>
        /// <param name="fileName">The full path and filename of the label file</param>
        /// <returns>The label XML content, if any</returns>
        [HttpGet]
        [Route("OpenLabelFile")]
        public IActionResult OpenLabelFile(string fileName) {
            string response = string.Empty;

            try
            {
                // A null name becomes empty, which gives an empty extension and is rejected; the
                // comparison ignores case, so Sample.LABEL is accepted.
                string labelExtension = Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant();
                if (labelExtension != ".label" && labelExtension != ".dymo") return BadRequest("Unsupported label file.");

                _labelInstance.LoadLabelFromFilePath(fileName);

                response = _labelInstance.XMLContent;

                // Empty Color elements get a one-space body, the same shape the print and render
                // actions produce when they rewrite incoming label XML.
                response = response.Replace("></Color>", "> </Color>");
            } 
            catch (Exception ex) {
                // Covers failures inside the SDK load as well as a null XMLContent, and reports
                // either one as a 400 carrying the message.
                response = ex.Message;

                return BadRequest(response);
            }
            
            return Ok(response);
        }

        /// <summary>
        /// Accepts POST params to print a label.
        /// </summary>
        /// <param name="formDataCollection">The form data parameters</param>
        /// <returns>True if the print was successful, otherwise false</returns>
        [Consumes("application/x-www-form-urlencoded")]
        [HttpPost]
        [Route("PrintLabel")]
        public IActionResult PrintLabel([FromForm] PrintLabelParams formDataCollection) {
            // Defaults used when no print parameters are sent: one copy, roll selection 0, no
            // chain marks, barcode-and-graphics quality off; isJobToFile is never changed in this
            // action.
            bool success = false;
            bool isJobToFile = false;
            bool isChainMarks = false;
            bool barcodeAndGrapQuality = false;
            int numCopies = 1;
            int rollSel = 0;

            try
            {
                string labelXML = formDataCollection.labelXml;
                string printerName = formDataCollection.printerName;
                string printParamsXml = formDataCollection.printParamsXml;
                string labelSetXml = formDataCollection.labelSetXml;

                if (string.IsNullOrEmpty(labelXML) || string.IsNullOrEmpty(printerName))
                    return BadRequest("Invalid form collection, verify the parameters.");

                // Tags the SDK's analytics data with the server app type before any printing.
                DymoPrinter.Instance.SetAnalyticsData(AppTypeSDK.SERVER);

                // Label XML without a leading XML declaration gets a UTF-8 one prepended; the test
                // is case-sensitive and matches only at the start of the string.
                if (!labelXML.StartsWith("<?xml")) labelXML = @"<?xml version=""1.0"" encoding=""utf-8""?>" + labelXML;
                // Turns <Color A="1" R="0" G="0" B="0"/></SolidColorBrush> into <Color A="1" R="0"
                // G="0" B="0"> </Color></SolidColorBrush>; the replacement assumes the self-closed
                // element just before </SolidColorBrush> is a Color.
                labelXML = labelXML.Replace("/></SolidColorBrush>", "> </Color></SolidColorBrush>");

                if (!string.IsNullOrEmpty(printParamsXml))
                {
                    // The defaults are overwritten through ref only when parameters are sent; the
                    // LabelWriter and tape paths set different subsets, so a tape request leaves
                    // rollSel at 0.
                    GetPrintParameters(printParamsXml, ref numCopies, ref rollSel, ref isChainMarks, ref barcodeAndGrapQuality);
                }

                if (!string.IsNullOrEmpty(labelSetXml))
                {
                    List<DymoLabel> listLabels = GetListLabelsFromSetXML(labelXML, labelSetXml);

                    // An empty label set prints nothing, and the action then returns 200 with
                    // false.
                    if (listLabels.Count > 0)
                    {
                        success = DymoPrinter.Instance.PrintLabel(listLabels, printerName, numCopies, isJobToFile, false, rollSel, isChainMarks, barcodeAndGrapQuality);
                    }
                }
                else
                {
                    // Without a label set, the shared _labelInstance is loaded from the normalised
                    // XML and printed directly.
                    _labelInstance.LoadLabelFromXML(labelXML);
                    success = DymoPrinter.Instance.PrintLabel(_labelInstance, printerName, numCopies, isJobToFile, false, rollSel, isChainMarks, barcodeAndGrapQuality);
                }
            }
            catch(Exception ex)
            {
                // Any exception becomes a 400 with its message, including label-set or parameter
                // XML that fails to deserialise; when the SDK itself reports false, the action
                // returns 200 with false instead.
                return BadRequest("Error printing label. Exception: " + ex.Message);
            }

            return Ok(success);
        }

        /// <summary>
        /// Accepts POST params to print a label.
        /// </summary>
        /// <param name="formDataCollection">The form data parameters</param>
        /// <returns>True if the print was successful, otherwise false</returns>
        [Consumes("application/x-www-form-urlencoded")]
        [HttpPost]
        [Route("PrintLabel2")]
        public IActionResult PrintLabel2([FromForm] PrintLabelParams formDataCollection)
        {
            // Follows the same flow as PrintLabel; the only difference is the extra Color
            // replacement below.
            bool success = false;
            bool isJobToFile = false;
            bool isChainMarks = false;
            bool barcodeAndGrapQuality = false;
            int numCopies = 1;
            int rollSel = 0;

            try
            {
                string labelXML = formDataCollection.labelXml;
                string printerName = formDataCollection.printerName;
                string printParamsXml = formDataCollection.printParamsXml;
                string labelSetXml = formDataCollection.labelSetXml;

                if (string.IsNullOrEmpty(labelXML) || string.IsNullOrEmpty(printerName))
                    return BadRequest("Invalid form collection, verify the parameters.");

                DymoPrinter.Instance.SetAnalyticsData(AppTypeSDK.SERVER);

                if (!labelXML.StartsWith("<?xml")) labelXML = @"<?xml version=""1.0"" encoding=""utf-8""?>" + labelXML;
                labelXML = labelXML.Replace("/></SolidColorBrush>", "> </Color></SolidColorBrush>");
                // Also expands the black Color element wherever it appears, not only before
                // </SolidColorBrush>; the match is literal, so a different attribute order,
                // different values or different spacing are left unchanged.
                labelXML = labelXML.Replace("<Color A=\"1\" R=\"0\" G=\"0\" B=\"0\"/>", "<Color A=\"1\" R=\"0\" G=\"0\" B=\"0\"> </Color>");

                if (!string.IsNullOrEmpty(printParamsXml))
                {
                    GetPrintParameters(printParamsXml, ref numCopies, ref rollSel, ref isChainMarks, ref barcodeAndGrapQuality);
                }

                if (!string.IsNullOrEmpty(labelSetXml))
                {
                    List<DymoLabel> listLabels = GetListLabelsFromSetXML(labelXML, labelSetXml);

                    if (listLabels.Count > 0)
                    {
                        success = DymoPrinter.Instance.PrintLabel(listLabels, printerName, numCopies, isJobToFile, false, rollSel, isChainMarks, barcodeAndGrapQuality);
                    }
                }
                else
                {
                    _labelInstance.LoadLabelFromXML(labelXML);
                    success = DymoPrinter.Instance.PrintLabel(_labelInstance, printerName, numCopies, isJobToFile, false, rollSel, isChainMarks, barcodeAndGrapQuality);
                }
            }
            catch (Exception ex)
            {
                return BadRequest("Error printing label. Exception: " + ex.Message);
            }

            return Ok(success);
        }

        /// <summary>
        /// Gets the list of labels in Dymo label set format.
        /// </summary>
        /// <param name="labelXml"></param>
        /// <param name="labelSetXml"></param>
        /// <returns></returns>
        private List<DymoLabel> GetListLabelsFromSetXML(string labelXml, string labelSetXml)
        {
            XmlSerializer xmlSerializer;
            List<DymoLabel> result = new List<DymoLabel>();

            // LabelSet is deserialised with XmlSerializer, and its LabelRecordList supplies one
            // record for each label to print.
            xmlSerializer = new XmlSerializer(typeof(LabelSet));

            using (TextReader sReader = new StringReader(labelSetXml))
            {
                LabelSet objLabelSet = (LabelSet)xmlSerializer.Deserialize(sReader);

                foreach (LabelRecord item in objLabelSet.LabelRecordList)
                {
                    // For every record a label is taken from DymoLabel.Instance and reloaded with
                    // the template XML, so each record starts from the template before its named
                    // objects are overwritten.
                    DymoLabel label = DymoSDK.Implementations.DymoLabel.Instance as DymoSDK.Implementations.DymoLabel;
                    // labelXml is reassigned here, so the declaration is added at most once, on
                    // the first record that needs it.
                    if (!labelXml.StartsWith("<?xml")) labelXml = @"<?xml version=""1.0"" encoding=""utf-8""?>" + labelXml;

                    label.LoadLabelFromXML(labelXml);

                    foreach (ObjectData objData in item.ObjectDataList)
                    {
                        // Objects are matched by name: a name the template lacks is skipped
                        // without error, and template objects the record does not name keep their
                        // original text.
                        ILabelObject obj = label.GetLabelObject(objData.Name);

                        if (obj != null)
                        {
                            label.UpdateLabelObject(obj, objData.Text);
                        }
                    }

                    // Labels are added in record order; for example, two records that each set
                    // Address give two labels differing only in that text.
                    result.Add(label);
                }
            }

            return result;
        }

        /// <summary>
        /// Deserializes the print parameters string in a concrete printer parameter object to get its properties values.
        /// </summary>
        /// <param name="printParamsXml"></param>
        /// <param name="numCopies"></param>
        /// <param name="chainMarks"></param>
        /// <param name="rollSel"></param>
        private void GetPrintParameters(string printParamsXml, ref int numCopies, ref int rollSel, ref bool chainMarks, ref bool barcodeGrapQuality)
        {
            LabelWriterPrintParams lwPrintParams = null;
            TapePrintParams tapePrintParams = null;
            XmlSerializer xmlSerializer;
            TextReader sReader;

            // The parameter type is chosen by a substring test: any text containing
            // LabelWriterPrintParams is read as LabelWriter parameters and anything else as tape
            // parameters, so XML with another root fails in the tape deserialiser and the
            // exception propagates to the calling action.
            if(printParamsXml.Contains("LabelWriterPrintParams"))
            {
                xmlSerializer = new XmlSerializer(typeof(LabelWriterPrintParams));
                sReader = new StringReader(printParamsXml);

                lwPrintParams = (LabelWriterPrintParams)xmlSerializer.Deserialize(sReader);

                // A copy count of zero or less falls back to 1, so Copies=0 gives 1 and Copies=3
                // gives 3.
                numCopies = lwPrintParams.Copies > 0 ? lwPrintParams.Copies : 1;
                // Maps Left to 1, Right to 2 and any other selection to 0.
                rollSel = lwPrintParams.RollSelection == ERollSelection.Left ? 1 : lwPrintParams.RollSelection == ERollSelection.Right ? 2 : 0;
                // True only for BarcodeAndGraphics; every other quality value gives false.
                barcodeGrapQuality = lwPrintParams.PrintQuality == ELabelWriterPrintQuality.BarcodeAndGraphics ? true : false;
            }
            else
            {
                xmlSerializer = new XmlSerializer(typeof(TapePrintParams));
                sReader = new StringReader(printParamsXml);

                tapePrintParams = (TapePrintParams)xmlSerializer.Deserialize(sReader);

                numCopies = tapePrintParams.Copies > 0 ? tapePrintParams.Copies : 1;
                // Only ChainMarks sets chainMarks to true; the tape path never touches rollSel or
                // barcodeGrapQuality, which keep the caller's values.
                chainMarks = tapePrintParams.TapeCutMode == ETapeCutMode.ChainMarks;
            }
        }

        /// <summary>
        /// Accepts POST params to create the bitmap image information
        /// to render a label preview.
        /// </summary>
        /// <param name="formDataCollection">The form data parameters</param>
        /// <returns>The preview bitmap as byte array</returns>
        [Consumes("application/x-www-form-urlencoded")]
        [HttpPost]
        [Route("RenderLabel")]
        public IActionResult RenderLabel([FromForm] RenderParams formDataCollection)
        {
            LabelRenderParams labelRenderParams = null;
            string labelXML = formDataCollection.labelxML;
            string renderParamsXml = formDataCollection.renderParamsXml;   
            byte[] bitmapByteArray = null;

            // This check runs before the try block, so a missing label returns 400 without
            // touching _labelInstance.
            if (string.IsNullOrEmpty(labelXML)) return BadRequest("Invalid params collection.");

            if (!labelXML.StartsWith("<?xml")) labelXML = @"<?xml version=""1.0"" encoding=""utf-8""?>" + labelXML;
            labelXML = labelXML.Replace("/></SolidColorBrush>", "> </Color></SolidColorBrush>");

            try
            {
                // Loading has to come first, because the preview read in the finally block renders
                // whatever _labelInstance currently holds.
                _labelInstance.LoadLabelFromXML(labelXML);                

                if (!string.IsNullOrEmpty(renderParamsXml))
                {
                    // this is a desktop hack to avoid errors because those desktop components expect the boolean parameters as "False, True"
                    renderParamsXml = renderParamsXml.Replace("False", "false").Replace("True", "true");

                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(LabelRenderParams));
                    TextReader sReader = new StringReader(renderParamsXml);

                    // XmlSerializer reads xs:boolean text, so the lower-casing above lets values
                    // written as True and False deserialise.
                    labelRenderParams = (LabelRenderParams)xmlSerializer.Deserialize(sReader);
                }
             
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
            finally
            {
                bitmapByteArray = _labelInstance.GetPreviewLabel();
            }

            // The preview bytes are returned as produced by the SDK.
            return Ok(bitmapByteArray);
        }

        /// <summary>
        /// Gets the label content of an URI as base64 string.
        /// The URI can be a local image file's path or an absolute remote location that answers with an image.
        /// </summary>
        /// <param name="imageUri"></param>
        /// <returns>The image as base64 if any, otherwise empty</returns>
        [HttpGet]
        [Route("LoadImageAsPngBase64")]
        public IActionResult LoadImageAsPngBase64(string imageUri) {
            byte[] imageBitmap = null;

            try
            {
                if (!imageUri.StartsWith("http"))
                {
                    string localImagePath = imageUri.StartsWith("file") ? new Uri(imageUri).LocalPath : imageUri;
                    string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff" };
                    // Local files are accepted only with one of the listed extensions, compared
                    // case-insensitively.
                    if (!imageExtensions.Contains(Path.GetExtension(localImagePath).ToLowerInvariant())) return BadRequest("Unsupported image file.");
                    imageBitmap = System.IO.File.ReadAllBytes(localImagePath);
                }
                else
                {
                    HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(imageUri);
                    HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                    // A remote response is accepted only if its Content-Type starts with image/,
                    // in any letter case.
                    if (!httpResponse.ContentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase)) return BadRequest("Unsupported image file.");
                    Stream dataStream = httpResponse.GetResponseStream();

                    using (MemoryStream ms = new MemoryStream()) {
                        dataStream.CopyTo(ms);
                        imageBitmap = ms.ToArray();
                    }
                }
            }
            catch(Exception ex)
            {
                return BadRequest(ex.Message);
            }

            // The bytes are returned as read from the file or response, with no format conversion;
            // ASP.NET Core's JSON output writes a byte array as a base64 string.
            return Ok(imageBitmap);
        }

        /// <summary>
        /// Connectivity probe: it always returns 200 with true and does not call the SDK.
        /// </summary>
        [HttpGet]
        [Route("StatusConnected")]
        public IActionResult StatusConnected()
        {
            return Ok(true);
        }

        /// <summary>
        /// Indicates if a printer is a Dymo 550 printer.
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns>True if the printer is a 550 one, otherwise false</returns>
        [HttpGet]
        [Route("Is550Printer")]
        public IActionResult Is550Printer(string printerName)
        {
            if (string.IsNullOrEmpty(printerName)) return BadRequest("Printer name is not provided.");

            // A non-empty name is passed straight to the SDK, and the SDK's boolean answer is
            // returned as the 200 body.
            return Ok(DymoPrinter.Instance.Is550Printer(printerName));
        }

        /// <summary>
        /// Gets the type of label currently inserted into a 550 printer.
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns>The label type currently inserted into a 550 printer</returns>
        [HttpGet]
        [Route("GetConsumableInfoIn550Printer")]
        public IActionResult GetConsumableInfoIn550Printer(string printerName)
        {
            if (string.IsNullOrEmpty(printerName)) return BadRequest("Printer name is not provided.");

            // If polling ends with a null result, it is passed to Ok, which ASP.NET Core's default
            // formatters send as 204 No Content.
            return Ok(GetCurrentLabelInsertedIn550PrinterImplement(printerName));
        }

        /// <summary>
        /// Gets the type of label currently inserted into a 550 printer.
        /// 
        /// This method may take some time, because the printer needs to be connected and other issues.
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns>The consumable currently inserted into a 550 printer</returns>
        private IConsumableInfo550Printer GetCurrentLabelInsertedIn550PrinterImplement(string printerName)
        {
            // Polls the SDK back to back for up to 5000 ms of elapsed time, with no pause between
            // calls.
            IConsumableInfo550Printer result = null;

            Stopwatch watch = new Stopwatch();
            
            watch.Start();
            while(watch.Elapsed < TimeSpan.FromMilliseconds(5000))
            {
                result = DymoPrinter.Instance.GetCurrentLabelInsertedIn550Printer(printerName);

                // Stops at the first result with a non-empty Name; a null result or an empty Name
                // keeps the loop going, and when time runs out the last result is returned as it
                // is, even if it is null or has an empty Name.
                if (!string.IsNullOrEmpty(result?.Name)) break;
            }
            watch.Stop();

            return result;
        }
    }
}
