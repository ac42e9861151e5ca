// Part of the stand-in's nib loading: a nib may be described by a storyboard file of its name (NibName.storyboard
// beside the program), whose outlet connections and elements NibLoader applies as it does a storyboard scene's.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	public static partial class NibLoader
	{
		internal static XElement NibScene (string nibName)
		{
			var path = Directory.EnumerateFiles (NSBundle.MainBundle.ResourcePath, nibName + ".storyboard", SearchOption.AllDirectories).FirstOrDefault ();
			return path == null ? null : XDocument.Load (path).Root;
		}
	}
}
