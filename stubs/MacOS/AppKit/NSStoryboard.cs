// Stand-in for AppKit.NSStoryboard of the macOS SDK. It reads plain .storyboard XML files shipped beside the program:
// each controller element with its customClass, storyboardIdentifier and title, a window controller's window title and
// content relationship segue, and the embed segues of a controller's container views. As on the host, a customClass
// that no class answers to is reported and the plain controller class stands in for it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
			var type = customClass == null ? null : RegisteredTypes.Find (customClass);
			if (customClass != null && type == null)
				Console.Error.WriteLine ($"Unknown class {customClass} in storyboard {Name}, using the plain controller");
			type ??= isWindowController ? typeof (NSWindowController) : typeof (NSViewController);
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
				if (element.Attribute ("title") != null)
					viewController.Title = (string)element.Attribute ("title");
			}
			return controller;
		}

		/// <summary>Performs the embed segues of the controller's container views, as its view loads: the
		/// destination is made, the source's PrepareForSegue sees the segue, then the destination becomes its child
		/// and the destination's view goes into the container (the view of the container's outlet, if it has one).</summary>
		internal void EmbedSegues (NSViewController source)
		{
			foreach (var container in source.Scene.Descendants ("containerView").ToList ()) {
				foreach (var embed in container.Descendants ("segue").Where (s => (string)s.Attribute ("kind") == "embed")) {
					var destination = (NSViewController)Instantiate (ElementById ((string)embed.Attribute ("destination")));
					var segue = new NSStoryboardSegue ((string)embed.Attribute ("identifier"), source, destination);
					source.PrepareForSegue (segue, source);
					segue.Perform ();
					(ContainerOutlet (source, (string)container.Attribute ("id")) ?? AddContainer (source)).AddSubview (destination.View);
				}
			}
		}

		static NSView AddContainer (NSViewController source)
		{
			var container = new NSView ();
			source.View.AddSubview (container);
			return container;
		}

		static NSView ContainerOutlet (NSViewController source, string id)
		{
			var name = (string)source.Scene.Descendants ("outlet").FirstOrDefault (o => (string)o.Attribute ("destination") == id)?.Attribute ("property");
			for (var type = source.GetType (); name != null && type != null; type = type.BaseType) {
				var property = type.GetProperty (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (property != null)
					return property.GetValue (source) as NSView;
			}
			return null;
		}
	}
}
