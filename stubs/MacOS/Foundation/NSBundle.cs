// Stand-in for Foundation.NSBundle and NSDictionary of the macOS SDK: the app bundle is the program's output folder,
// whose Info.plist (a property list file) is read into a dictionary.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Foundation
{
	public partial class NSBundle : NSObject
	{
		public static NSBundle MainBundle { get; } = new NSBundle (AppContext.BaseDirectory);

		NSDictionary _infoDictionary;

		NSBundle (string path)
		{
			ResourcePath = BundlePath = path.TrimEnd (Path.DirectorySeparatorChar);
		}

		public string BundlePath { get; }

		public string ResourcePath { get; }

		public NSDictionary InfoDictionary {
			get {
				if (_infoDictionary == null) {
					var plist = Path.Combine (ResourcePath, "Info.plist");
					_infoDictionary = File.Exists (plist) ? new NSDictionary (plist) : new NSDictionary ();
				}
				return _infoDictionary;
			}
		}

		public NSObject ObjectForInfoDictionary (string key) => InfoDictionary[key];
	}

	public partial class NSDictionary : NSObject
	{
		readonly Dictionary<string, NSObject> _values = new Dictionary<string, NSObject> ();

		public NSDictionary ()
		{
		}

		/// <summary>Reads a property list file whose root is a dict; strings, numbers and booleans become NSString.</summary>
		public NSDictionary (string path)
		{
			var dict = XDocument.Load (path).Root.Element ("dict");
			Read (dict, this);
		}

		static void Read (XElement dict, NSDictionary target)
		{
			var items = dict.Elements ().ToList ();
			for (int i = 0; i + 1 < items.Count; i += 2) {
				var value = items[i + 1];
				NSObject read;
				if (value.Name == "dict") {
					var inner = new NSDictionary ();
					Read (value, inner);
					read = inner;
				} else if (value.Name == "true" || value.Name == "false") {
					read = new NSString (value.Name.LocalName);
				} else {
					read = new NSString (value.Value);
				}
				target._values[items[i].Value] = read;
			}
		}

		public NSObject this[string key] => _values.TryGetValue (key, out var value) ? value : null;

		public NSObject ObjectForKey (NSString key) => this[key];

		public bool ContainsKey (NSString key) => _values.ContainsKey (key);
	}
}
