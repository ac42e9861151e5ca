/*
 * Moves label content between the app and the macOS general pasteboard. Selected label objects are
 * serialized into one XML string under a LabelObjects root and wrapped in a LabelObjectsInfo. That
 * wrapper is written to the pasteboard, which stores it keyed-archived under a custom type.
 * Reading unarchives the wrapper and rebuilds each child element through LabelObjectFactory.
 * Images are read separately and returned as base64 PNG text. GetClipboardContentType checks for
 * label objects before images, so a pasteboard holding both is reported as label objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Foundation;
using ObjCRuntime;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.DCDesktop.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using System.Text;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using AppKit;
using System.IO;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.Services
{
	[DYMOServiceExport(typeof(IDesktopClipboardService))]
	public class DesktopClipboardService : ClipboardService, IDesktopClipboardService
	{
		/// <summary>
		/// Root element name written by SetClipboardLabelObjects and matched by the XPath in
		/// GetClipboardContentAsLabelObjects; both must agree or pasted objects are not found.
		/// </summary>
		private const string LABEL_OBJECT_XML_ROOT = "LabelObjects";
		/// <summary>
		/// Pasteboard type name under which LabelObjectsInfo is written and read; it is internal so
		/// the pasteboard protocol methods of LabelObjectsInfo can refer to it.
		/// </summary>
		internal const string NSPASTEBOARD_TYPE_LABELOBJECTS = "com.dymo.labelobjects";

		public object GetClipboardContent()
		{
			return NSPasteboard.GeneralPasteboard.PasteboardItems.FirstOrDefault();
		}

		/// <summary>
		/// Returns null when no NSImage can be read from the pasteboard; otherwise the first
		/// readable image, re-encoded as PNG and then as base64 text.
		/// </summary>
		public string GetClipboardContentAsBase64Image(string filePath = "")
		{
			Class [] validClasses = { new Class ("NSImage") };
			bool classesPresent = NSPasteboard.GeneralPasteboard.CanReadObjectForClasses (validClasses, null);
			if (!classesPresent) {
				return null;
			}

			// Only the first image is used; the check above is what makes index 0 expected to
			// exist.
			NSObject[] objectsToPaste = NSPasteboard.GeneralPasteboard.ReadObjectsForClasses (validClasses, null);
			NSImage image = objectsToPaste [0] as NSImage;

			// Only the first representation is used if it is a bitmap; for any other kind
			// of image, a bitmap is built from the image's TIFF data.
			using (NSBitmapImageRep imageRep = image.Representations () [0] as NSBitmapImageRep ?? new NSBitmapImageRep (image.AsTiff ())) {
				using (NSData imageData = imageRep.RepresentationUsingTypeProperties (NSBitmapImageFileType.Png)) {
					return imageData.GetBase64EncodedString (NSDataBase64EncodingOptions.None);
				}
			}
		}

		/// <summary>
		/// Returns null, not an empty list, when the pasteboard has no label-object data, so
		/// callers must check for null; an empty LabelObjects root yields an empty list.
		/// </summary>
		public IEnumerable<ILabelObject> GetClipboardContentAsLabelObjects()
		{
			Class [] validClasses = { new Class (typeof(LabelObjectsInfo)) };

			bool classesPresent = NSPasteboard.GeneralPasteboard.CanReadObjectForClasses (validClasses, null);
			if (!classesPresent) {
				return null;
			}

			NSObject[] objectsToPaste = NSPasteboard.GeneralPasteboard.ReadObjectsForClasses (validClasses, null);
			LabelObjectsInfo info = objectsToPaste [0] as LabelObjectsInfo;

			List<ILabelObject> objectList = new List<ILabelObject>();

			XmlDocument doc = new XmlDocument ();
			// With no resolver, the parser does not fetch external entities or DTDs referenced by
			// the pasted XML.
			doc.XmlResolver = null;
			doc.LoadXml (info.LabelObjectsXML);

			// loop through children of root
			foreach (XmlElement shapeElement in doc.SelectNodes ("/" + DesktopClipboardService.LABEL_OBJECT_XML_ROOT + "/*")) {
				// Each element gets its own reader so the factory sees that element alone, not its
				// siblings.
				using (StringReader stringReader = new StringReader (shapeElement.OuterXml)) {
					using (XmlReader xmlReader = XmlReader.Create (stringReader)) {
						// One Read places the reader on the element's start tag before it is
						// handed to LabelObjectFactory.Create.
						xmlReader.Read ();
						objectList.Add (LabelObjectFactory.Create (xmlReader));
					}
				}
			}

			return objectList;
		}

		/// <summary>
		/// Returns None when neither LabelObjectsInfo data nor an image can be read.
		/// </summary>
		public EClipboardContentType GetClipboardContentType()
		{
			Class [] validObjects = { new Class (typeof (LabelObjectsInfo)) };
			Class [] validImage = { new Class ("NSImage") };

			bool classesPresent = NSPasteboard.GeneralPasteboard.CanReadObjectForClasses (validObjects, null);
			if (classesPresent) {
				return EClipboardContentType.LabelObject;
			}

			classesPresent = NSPasteboard.GeneralPasteboard.CanReadObjectForClasses (validImage, null);
			if (classesPresent) {
				return EClipboardContentType.Image;
			}

			return EClipboardContentType.None;
		}

		/// <summary>
		/// Builds the XML first, then replaces all pasteboard content with a single
		/// LabelObjectsInfo, even when labelObjects is empty.
		/// </summary>
		public void SetClipboardLabelObjects(IEnumerable<ILabelObject> labelObjects)
		{
			StringBuilder xmlStringBuilder = new StringBuilder ();

			using (new ScopeInvariantLocale ()) {
				using (XmlWriter xmlWriter = XmlWriter.Create (xmlStringBuilder)) {
					xmlWriter.WriteStartElement (LABEL_OBJECT_XML_ROOT);
					// The foreach casts each item to IDYMOXMLSerializable, so an object not
					// implementing it throws InvalidCastException.
					foreach (IDYMOXMLSerializable labelObject in labelObjects) {
						labelObject.Serialize (xmlWriter);
					}
					xmlWriter.WriteEndElement ();
				}
			}

			// NSPasteboard requires clearing before writing new objects; this also drops any image
			// or other data already there.
			NSPasteboard.GeneralPasteboard.ClearContents ();

			LabelObjectsInfo info = new LabelObjectsInfo { LabelObjectsXML = xmlStringBuilder.ToString () };
			NSPasteboard.GeneralPasteboard.WriteObjects (new LabelObjectsInfo[] { info });
		}
	}

	/// <summary>
	/// Carries the label-object XML through the pasteboard; registered with Objective-C under this
	/// name so the pasteboard can create and unarchive it.
	/// </summary>
	[Foundation.Register ("LabelObjectsInfo")]
	public class LabelObjectsInfo : NSObject, INSCoding, INSSecureCoding, INSPasteboardWriting, INSPasteboardReading
	{
		public string LabelObjectsXML { get; set; }

		#region NSCoding implementation

		[Foundation.Export("init")]
		public LabelObjectsInfo()
		{
		}

		public LabelObjectsInfo(IntPtr p) : base (p) { }

		[Foundation.Export("initWithCoder:")]
		public LabelObjectsInfo(NSCoder decoder)
		{
			// The key "xml" must match the one used in EncodeTo.
			NSString xml = decoder.DecodeObject ("xml") as NSString;
			LabelObjectsXML = xml.ToString ();
		}

		[Foundation.Export("supportsSecureCoding")]
		public static bool SupportsSecureCoding {
			get {
				return true;
			}
		}

		[Foundation.Export("encodeWithCoder:")]
		public void EncodeTo(NSCoder encoder)
		{
			encoder.Encode (new NSString (LabelObjectsXML), "xml");
		}

		#endregion


		#region NSPasteboardWriting protocol

		// Declare the data types we support for writing.
		[Foundation.Export("writableTypesForPasteboard:")]
		public virtual string[] GetWritableTypesForPasteboard(NSPasteboard pasteboard)
		{
			string[] uttypes = { DesktopClipboardService.NSPASTEBOARD_TYPE_LABELOBJECTS };
			return uttypes;
		}

		// Return the plist required to represent the actual dragged data.
		[Foundation.Export("pasteboardPropertyListForType:")]
		public virtual NSObject GetPasteboardPropertyListForType(string type)
		{
			if (type == DesktopClipboardService.NSPASTEBOARD_TYPE_LABELOBJECTS) {
				// Archiving calls EncodeTo, so the pasteboard stores the XML string under the
				// custom type.
				return NSKeyedArchiver.ArchivedDataWithRootObject (this);
			}

			return null;
		}

		#endregion


		#region NSPasteboardReading protocol

		[Foundation.Export("readableTypesForPasteboard:")]
		public static string[] GetReadableTypesForPasteboard(NSPasteboard pasteboard)
		{
			string[] uttypes = {DesktopClipboardService.NSPASTEBOARD_TYPE_LABELOBJECTS};
			return uttypes;
		}

		[Foundation.Export("readingOptionsForType:pasteboard:")]
		public static NSPasteboardReadingOptions GetReadingOptionsForType(string type, NSPasteboard pasteboard)
		{
			// return NSPasteboardReadingAsKeyedArchive to say that our type requires unarchiving
			if (type == DesktopClipboardService.NSPASTEBOARD_TYPE_LABELOBJECTS) {
				// AsKeyedArchive makes the pasteboard unarchive the data through initWithCoder, so
				// LabelObjectsXML is restored by the NSCoder constructor.
				return  NSPasteboardReadingOptions.AsKeyedArchive;
			}

			return  NSPasteboardReadingOptions.AsPropertyList;
		}

		[Foundation.Export("initWithPasteboardPropertyList:ofType:")]
		public NSObject InitWithPasteboardPropertyList(NSObject propertyList, string type)
		{
			if (type == DesktopClipboardService.NSPASTEBOARD_TYPE_LABELOBJECTS) {				
				return new LabelObjectsInfo ();
			}

			return null;
		}

		#endregion
	}

}
