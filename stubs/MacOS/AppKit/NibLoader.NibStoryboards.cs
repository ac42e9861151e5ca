// Part of the stand-in's nib loading: a nib may be described by a storyboard file of its name (NibName.storyboard
// beside the program), whose outlet connections and elements NibLoader applies as it does a storyboard scene's.
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	public static partial class NibLoader
	{
		static readonly ConcurrentDictionary<string, XElement> _nibScenes = new ConcurrentDictionary<string, XElement> ();

		/// <summary>Read once per nib: the files beside the program do not change while it runs.</summary>
		internal static XElement NibScene (string nibName) => _nibScenes.GetOrAdd (nibName, name => {
			var path = Directory.EnumerateFiles (NSBundle.MainBundle.ResourcePath, name + ".storyboard", SearchOption.AllDirectories).FirstOrDefault ();
			return path == null ? null : XDocument.Load (path).Root;
		});
	}
}
