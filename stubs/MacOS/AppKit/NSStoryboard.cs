// Stand-in for AppKit.NSStoryboard of the macOS SDK. It reads plain .storyboard XML files shipped beside the program:
// each controller element with its customClass and storyboardIdentifier, a window controller's window title and
// content relationship segue.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	public partial class NSStoryboard : NSObject
	{
		readonly XDocument _document;

		NSStoryboard (string name, XDocument document)
		{
			Name = name;
			_document = document;
		}

		public string Name { get; }

		public static NSStoryboard FromName (string name, NSBundle storyboardBundleOrNil)
		{
			var root = (storyboardBundleOrNil ?? NSBundle.MainBundle).ResourcePath;
			var path = Directory.EnumerateFiles (root, name + ".storyboard", SearchOption.AllDirectories).FirstOrDefault ()
				?? throw new FileNotFoundException ("No storyboard named " + name, name + ".storyboard");
			return new NSStoryboard (name, XDocument.Load (path));
		}

		public NSObject InstantiateInitialController ()
		{
			var id = (string)_document.Root.Attribute ("initialViewController");
			return id == null ? null : Instantiate (ElementById (id));
		}

		public NSObject InstantiateControllerWithIdentifier (string identifier)
		{
			var element = _document.Descendants ().FirstOrDefault (e => (string)e.Attribute ("storyboardIdentifier") == identifier)
				?? throw new ArgumentException ($"Storyboard {Name} has no controller with identifier {identifier}");
			return Instantiate (element);
		}

		internal XElement ElementById (string id) => _document.Descendants ().First (e => (string)e.Attribute ("id") == id);

		internal NSObject Instantiate (XElement element)
		{
			var customClass = (string)element.Attribute ("customClass");
			var isWindowController = element.Name.LocalName == "windowController";
			var type = customClass != null
				? RegisteredTypes.Find (customClass) ?? throw new TypeLoadException ("No class registered as " + customClass)
				: isWindowController ? typeof (NSWindowController) : typeof (NSViewController);
			var controller = (NSObject)RegisteredTypes.Create (type);

			if (controller is NSWindowController windowController) {
				windowController.Storyboard = this;
				windowController.Window = new NSWindow { Title = (string)element.Element ("window")?.Attribute ("title") ?? "" };
				var content = element.Descendants ("segue").FirstOrDefault (s => (string)s.Attribute ("kind") == "relationship");
				if (content != null)
					windowController.ContentViewController = (NSViewController)Instantiate (ElementById ((string)content.Attribute ("destination")));
			} else if (controller is NSViewController viewController) {
				viewController.Storyboard = this;
				viewController.Scene = element;
			}
			return controller;
		}
	}
}
