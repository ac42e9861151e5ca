/*
 * Exposes JSON endpoints under api/addin that list printers and consumables, build default labels,
 * render previews, and print and save labels. Each action wraps its result in a DymoResponse with
 * Status, ResponseValue and Error. Every label-handling action first loads the request's XML into
 * the DymoLabel object held in _dymoLabel, then reads the preview, XML or label objects back from
 * it, so the load must come before any other call on that object. Failures are mostly reported
 * inside a 200 response with Status false and an Error message; GetPrinters is the exception and
 * answers 400.
 */
using DymoSDK.Implementations;
using DymoSDK.Interfaces;
using DYMO.WebApi.Models;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Extensions.Configuration;

namespace DYMO.WebApi.Controllers
{
    /// <summary>
    /// The controller for API endpoints.
    /// </summary>
    [ApiController]
    [Route("api/addin")]
    [EnableCors("CorsPolicy")]
    public class DymoAddinController : ControllerBase
    {
        /// <summary>
        /// Label object taken from DymoLabel.Instance in the constructor; the actions reuse it and
        /// load each request's XML into it before rendering, printing or saving.
        /// </summary>
        private readonly DymoLabel _dymoLabel;

        /// <summary>
        /// Constructor for the API Dymo endpoints.
        /// </summary>
        public DymoAddinController()
        {
            if (_dymoLabel == null) _dymoLabel = DymoSDK.Implementations.DymoLabel.Instance as DymoSDK.Implementations.DymoLabel;
        }

        /// <summary>
        /// Gets the list of printers currently connected to the computer API.
        /// </summary>
        /// <returns>The list of printers</returns>
        [HttpGet]
        [Route("get-printers")]
        public IActionResult GetPrinters()
        {
            DymoResponse result = DymoResponse.Create();

            try
            {
                // Status is set true only when the SDK returns a list. A null list gives an empty
                // 400, and any exception gives a 400 carrying its message.
                IEnumerable<IPrinter> printers = DymoPrinter.Instance.GetPrinters();
                result.ResponseValue = printers;

                if (printers != null)
                {
                    result.Status = true;
                    return Ok(result);
                }

                return BadRequest();
            }
            catch(Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpGet]
        [Route("get-consumables-printer/{printerName}")]
        public IActionResult GetConsumablesByPrinterName(string printerName)
        {
            DymoResponse result = DymoResponse.Create();

            IEnumerable<IConsumable> printerConsumables = _dymoLabel.GetConsumablesByPrintName(printerName);

            // A null result from the SDK, not an empty list, marks failure: Status false and an
            // Error naming the printer, still sent with 200. An empty list counts as success.
            result.Status = printerConsumables != null;
            result.ResponseValue = printerConsumables;
            if (printerConsumables == null)
            {
                result.Error = "No labels found for " + printerName;
            }

            return Ok(result);
        }

        /// <summary>
        /// Gets the basic default XML from a label.
        /// </summary>
        /// <param name="printerType"></param>
        /// <returns>The default xml label for a printer</returns>
        [HttpGet]
        [Route("get-default-label/{printerType}")]
        public IActionResult GetDefaultLabel(string printerType)
        {
            DymoResponse result = DymoResponse.Create();
            // Builds a fresh model instead of reading a request body; only the printer type from
            // the route feeds the default label.
            LabelToPrintModel model = new LabelToPrintModel();
            model.Label = new ConsumableModel();
            model.Label.CompatiblePrinterType = printerType;

            string newLabelName = "Address30251";
            string bitmapLogo = "iVBORw0KGgoAAAANSUhEUgAAAUkAAABmCAYAAABGB2P/AAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAa7SURBVHhe7dxrbtNKGIdx74llsAeWwA5YARtgAWyA7yyA76naNDWkoklzKaeJRG5Npc7JP8ej89axXzuXSlA/P2kkmthuPj2MZ5wmdQyHv8L19c/Q6XTC2dlZSNM09Pv9MBqNGAwG448f6pW6pX6pY+rZcHgXssQdbjKZh/Pz8zAej8N0Og2r1SoAwN9MHZtMJpt4jjd9u9i0bX5YLHu92215Hx8fs0sDwOuyXq/D1VUaer1B/VD+/r0OFxftTWXvsssAwOs2HI5Du30ZZrO1H0sFMk1/hOXyITsVAJphsVhtZpXf/VBqBrlYEEgAzTSfr7YzyiyJz93c3HKLDaDxdOu9s0apXWwtXj49ZUcBQEOpg51O+nzXW4/5PDywiw0Aslqtt48HbQOpB8UHg3H2FgBA1EX1Mel2f4bJZJq9DACQ+/tJuL6+CcnlZScsl3yTBgAsdVF9TPRdRgDArlarFRLtagMAdqmPSa/Xz34EAFjqY6I/IwQA2KU+EkkAKEEkAcBBJAHAQSQBwEEkAcBBJAHAQSQBwEEkAcBBJAHAQSQBwEEkAcBBJAHAQSQBwEEkAcBBJAHAQSQBwEEkAcBBJAHAQSQBwEEkAcBBJAHAQSQBwEEkAcBBJAHAQSQBwEEkAcBBJAHAQSTxoj58+BCSJNmOjx8/Zq/WF88tG2/fvt3+jm/fvmVn7Gc2m4WvX79uP9u7d+92rv/+/fvw6dOng6+Pvx+RxItRgGxw3rx5k71Tnz2/aiho+p11ff78efuZiq5VNFqtVnYmmoRI4sV8+fJlJzSate0jnqcZo6Jmh2Z/et1eX6GsMh6Pd2aNiqXOtdfXDNVen0g2E5HEi4mBUXxiaBSefcTzvPgpvPE4DS9m3W732exRn7Eq3Iqqgkwkm4lI4kUoRjFEWtOza5OKTl3xnKoZon5HPFazwCK6FbczQ32mfW7P0UxEEi9CM68YI0XRzvbKIlYknlMVSW2sVF3ffqaq6wERkcSLiLe0WvsTu4mj2VxddaNWFUk7s9VnYwaJuogkTs7OGrV5E9mZXN31vXh8VSTttRXEPPv+PjNZgEji5Oz6o52x2dmeolVHPN6LpJ0llh1nN2uYRWIfRBInpfXHGKOinex9YxWPLYqf4mg3bHRrX3TNOhEFyhBJnJRuZWOQih6tsVGrevRG4rHe0BqndwutW/t4rH4/sA8iiZOKj9hoxljEzuripo4nHls1YiiLZpI23KxHYl9EEidjZ2zemqN9VrHqmcl4XIygHZoV6vY5HhOPy2/c6Nj4vv4N7INI4mTq7l7brytW3f7G47y1RIXWbhblZ6hEEscgkjgJ3ebGTRnN5jx2c6fstjyKx9XZcLGzSrveaWe4RZtJgIdI4iTss5H7Du/PkMVj6kTSPmJkY2ijXBVwII9I4iTyf1Vnn+HN7uIxdSJpZ4z54+06qLcUAOQRSRwtP1PTul+dYZ+ZLNvAie8fG0n9vn2uBUREEkezzz7aryFWsRs9ZefF9+uEzd7y53fX7Zqpxj6fE81GJHE0eytbNiMsYp+ZLFsrjO/XiaS95S96UN3uqpcdA+QRSRylbLOkLhvY/PONEt/zIqkw6/14bFlwxc5eNfSZq8Kuz6XzWMtsJiKJoygyMTiHzMzs7C5/iyzxvbK1ThtHDd1SF8XWyodSQ7NQvZ6/to04kWwmIomDaZ3PhqboK4FV7KaPApe/hr1+1VDoqgIZaQZsA1hn1L02XhciiYNVzQLr8maj8fWyobDq/EPXFxVLffaiR5g0k9R7uvYh/wHgdSCSAOAgkgDgIJIA4CCSAOAgkgDgIJIA4CCSAOAgkgDgIJIA4CCSAOAgkgDgIJIA4CCSAOAgkgDgIJIA4CCSAOAgkgDgIJIA4CCSAOAgkgDgGA43kez1+tmPAABLfUyurtLsRwCApT4mZ2dn2Y8AAKvVaoXk8rITlstV9hIAQNRF9THpdn+G+/tJ9jIAQNTF6+ubkAyHv8JgMA5PT9k7ANBw6uHt7TiMRr9CIufnF5up5Tp7GwCabbl8CBcX7f8CKdPpPHQ6KbNJAI2nDnY6V2E6XfwfSen1BtvbbgBossFgFHq94fNARu32ZVgs2OkG0Ezz+TK0253iQMpstg5p+n1zIKEE0CwKZJr+CLPZY3kkRaHUjJIdbwBNoM7pFlszyMpAWlqj1GbOasWuN4DXabV62G7SlK5BVtGutx4Pur0dbR+sXK24DQfwd1PH1LPB4G77mM/OLvYh9MC5njzXV3T0XcY0TUO/39/+rTUGg8H404d6pW6pX+qYejYa/VMjjknyL9vTOrkL4MgpAAAAAElFTkSuQmCC";
            string newLabelXML = DefaultLabel.GetDefaultLabel(printerType, out newLabelName, out bitmapLogo);

            // Turns the XML escapes for <, >, " and ' back into literal characters before loading,
            // so the SDK receives markup instead of escaped text; other entities such as &amp; are
            // left as they are.
            model.Label.XML = newLabelXML.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'");
            _dymoLabel.LoadLabelFromXML(model.Label.XML);
            // The preview is rendered from the label loaded just above, so the load and the
            // preview call must stay in this order.
            model.Label.Preview = _dymoLabel.GetPreviewLabel();
            // The name comes from the out parameter of DefaultLabel.GetDefaultLabel.
            model.Label.Name = newLabelName;

            result.Status = model != null;
            result.ResponseValue = model;

            return Ok(result);
        }

        /// <summary>
        /// Renders the label.
        /// </summary>
        /// <param name="labelToPrint"></param>
        /// <returns>The bitmap image as byte array if successful, otherwise null</returns>
        [HttpPost]
        [Route("preview-label")]
        public IActionResult PreviewLabel([FromBody] LabelToPrintModel labelToPrint)
        {
            DymoResponse result = DymoResponse.Create();

            // Empty or missing XML skips the SDK entirely and answers Status false with no error
            // text.
            if (!string.IsNullOrEmpty(labelToPrint.Label.XML))
            {
                try
                {
                    _dymoLabel.LoadLabelFromXML(labelToPrint.Label.XML);
                    // Orientation is applied only when the client flags a layout change; otherwise
                    // the layout stored in the XML is kept.
                    if (labelToPrint.IsLayoutChanged) _dymoLabel.SetLayout(labelToPrint.IsVertical);
                                        
                    string printerType = "";
                    bool isVertical = false;
                    // Writes NewData into the label's first text object using the given culture.
                    // Through out parameters it reports the printer type and orientation the label
                    // now has.
                    _dymoLabel.UpdateFirstTextObject(labelToPrint.NewData, out printerType, out isVertical, labelToPrint.Culture);

                    // The label's XML is replaced only when new text spans were supplied;
                    // otherwise the client's XML is returned unchanged.
                    if (labelToPrint.NewData != null && labelToPrint.NewData.TextSpans != null && labelToPrint.NewData.TextSpans.Count() > 0)
                    {
                        labelToPrint.Label.XML = _dymoLabel.XMLContent;
                    }

                    labelToPrint.Label.CompatiblePrinterType = printerType;
                    // Rendered after the text update, so the preview shows the new data.
                    labelToPrint.Label.Preview = _dymoLabel.GetPreviewLabel();

                    labelToPrint.IsVertical = isVertical;
                    // Cleared so that posting the returned model again does not reapply the
                    // layout.
                    labelToPrint.IsLayoutChanged = false;
                    result.Status = labelToPrint != null;
                    result.ResponseValue = labelToPrint;

                    if (labelToPrint == null)
                    {
                        result.Error = "Cannot create a label image";
                    } 
                }
                catch(Exception ex)
                {
                    // An exception leaves Status as created and puts the message in Error; the
                    // response is still 200.
                    result.Error = ex.Message;
                }
            }
            else
            {
                result.Status = false;
                result.ResponseValue = null;
            }

            return Ok(result);
        }

        /// <summary>
        /// Changes the label type.
        /// </summary>
        /// <param name="updateLabelType"></param>
        /// <returns>The label as consumable</returns>
        [HttpPost]
        [Route("update-to-consumable")]
        public IActionResult ChangeLabelType([FromBody] UpdateConsumable updateLabelType)
        {
            DymoResponse result = DymoResponse.Create();

            // Both the current XML and the target label name are required. If either is empty,
            // nothing is called and "parameters are missing" is returned with Status false.
            if (!string.IsNullOrEmpty(updateLabelType.CurrentLabelXml) && !string.IsNullOrEmpty(updateLabelType.NewLabelName))
            {
                // The SDK builds the consumable for the new label type from the current XML;
                // Status is true whenever this call returns.
                IConsumable label = _dymoLabel.UpdateLabelWithLabelType(updateLabelType.CurrentLabelXml, updateLabelType.NewLabelName);
                result.Status = true;
                result.ResponseValue = label;
            }
            else
            {
                result.Status = false;
                result.ResponseValue = null;
                result.Error = "parameters are missing";
            }

            return Ok(result);
        }

        /// <summary>
        /// Prints a label.
        /// </summary>
        /// <param name="label"></param>
        /// <returns>The label as consumable</returns>
        [HttpPost]
        [Route("print-label")]
        public IActionResult PrintLabel([FromBody] LabelToPrintModel label)
        {
            DymoResponse result = DymoResponse.Create();

            if (!string.IsNullOrEmpty(label.Label.XML))
            {
                try
                {
                    _dymoLabel.LoadLabelFromXML(label.Label.XML);
                    // Orientation is always applied before printing, unlike the preview, which
                    // applies it only on a layout change. The printer name, copy count and
                    // selected roll all come from the request.
                    _dymoLabel.SetLayout(label.IsVertical);
                    DymoPrinter.Instance.PrintLabel(_dymoLabel, label.PrinterName, label.Copies, false, false, label.SelectedRoll, false, false);

                    // After printing, every counter object on the label gets the copy count as its
                    // text, and the XML sent back carries those values; for example, Copies 3 sets
                    // each counter to "3". When the label has no counters, the client's XML is
                    // returned untouched.
                    List<ILabelObject> labelObjects = _dymoLabel.GetLabelObjects().Where(w => w.Type == TypeObject.COUNTER).ToList();

                    if (labelObjects.Count > 0)
                    {
                        foreach (ILabelObject item in labelObjects)
                        {
                            _dymoLabel.UpdateLabelObject(item, label.Copies.ToString());
                        }

                        label.Label.XML = _dymoLabel.XMLContent;
                    }
                    

                    result.Status = true;
                    result.ResponseValue = label;
                }
                catch(Exception ex)
                {
                    // A print or update failure still returns the submitted label, with Status
                    // false and the exception text.
                    result.Status = false;
                    result.ResponseValue = label;
                    result.Error = ex.Message;
                }
            }
            else
            {
                result.Status = false;
                result.ResponseValue = null;
            }

            return Ok(result);
        }
        

        /// <summary>
        /// Saves a label.
        /// </summary>
        /// <param name="label"></param>
        /// <returns>The info about the saved label</returns>
        [HttpPost]
        [Route("save-label")]
        public IActionResult SaveLabel([FromBody] LabelToPrintModel label)
        {
            DymoResponse result = DymoResponse.Create();

            if (!string.IsNullOrEmpty(label.Label.XML))
            {
                try
                {
                    // Files are kept under Documents\DYMO Label\Labels; every saved path must stay
                    // inside this root.
                    string myDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    myDocuments = Path.Combine(myDocuments, "DYMO Label");
                    myDocuments = Path.Combine(myDocuments, "Labels");

                    // A relative FilePath from the client is joined onto the root; without one,
                    // the root folder itself is the target.
                    string filePath = string.IsNullOrEmpty(label.Label.FilePath) ? myDocuments : Path.Combine(myDocuments, label.Label.FilePath);
                    string fileExt = Path.GetExtension(filePath);

                    // Creates the root folder if it is missing.
                    if (!Directory.Exists(myDocuments)) Directory.CreateDirectory(myDocuments);

                    // A target without an extension is treated as a folder. The label name,
                    // stripped of spaces and slashes, becomes the file name with a .dymo
                    // extension; for example, no FilePath and Name "Shipping Label" give
                    // ...\Labels\ShippingLabel.dymo.
                    if (string.IsNullOrEmpty(fileExt))
                    {
                        filePath = Path.Combine(filePath, label.Label.Name.Replace(" ", "").Replace("\\", "").Replace("/", ""));
                        filePath = Path.ChangeExtension(filePath, "dymo");
                    }

                    // Both paths are resolved to absolute form, which collapses any .. segments,
                    // and the target must start with the root plus a separator, compared without
                    // case. For example, FilePath "..\other.dymo" resolves beside the Labels
                    // folder and is answered with "Invalid file path" before anything is written.
                    string fullRoot = Path.GetFullPath(myDocuments).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    string fullPath = Path.GetFullPath(filePath);
                    if (!fullPath.StartsWith(fullRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                    {
                        result.Status = false;
                        result.ResponseValue = label;
                        result.Error = "Invalid file path";
                        return Ok(result);
                    }

                    // The XML is loaded only after the path check passes, so a rejected request
                    // leaves the label object unchanged.
                    _dymoLabel.LoadLabelFromXML(label.Label.XML);

                    if (_dymoLabel.Save(filePath))
                    {
                        // The resolved path, including any generated file name, is sent back in
                        // FilePath.
                        label.Label.FilePath = filePath;
                        result.Status = true;
                        result.ResponseValue = label;
                    }
                    else
                    {
                        result.Status = false;
                        result.ResponseValue = label;
                        result.Error = "Cannot save the label";
                    }
                }
                catch(Exception ex)
                {
                    result.Status = false;
                    result.ResponseValue = label;
                    result.Error = ex.Message;
                }
            }
            else
            {
                result.Status = false;
                result.ResponseValue = null;
            }

            return Ok(result);
        }

        /// <summary>
        /// Verifies if the SDK REST API is working.
        /// The endpoint is included for backward compatibility (DLS SDK Rest api).
        /// </summary>
        /// <returns>True if the API is working, otherwise false</returns>
        [HttpGet]
        [Route("checkApiStatus")]
        public IActionResult checkApiStatus()
        {            
            // Always answers true; it only shows that the server is reachable.
            return Ok(true);
        }
    }
}
