// Stand-in for the Foundation types of the macOS SDK that the desktop app's UI uses (index paths and sets, data, URLs,
// attributed strings, the notification center, keyed archiving, formatters): plain managed values; the notification
// center and keyed archives work in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;

namespace Foundation
{
	public partial class NSIndexPath : NSObject
	{
		public static NSIndexPath Create (nint section, nint item) => new NSIndexPath { Section = section, Item = item };

		public nint Section { get; private set; }

		public nint Item { get; private set; }

		public override bool Equals (object obj) => obj is NSIndexPath other && other.Section == Section && other.Item == Item;

		public override int GetHashCode () => HashCode.Combine (Section, Item);
	}

	public partial class NSIndexSet : NSObject, IEnumerable<nuint>
	{
		protected readonly SortedSet<nuint> _indexes = new SortedSet<nuint> ();

		public NSIndexSet () { }
		public NSIndexSet (nint value) { _indexes.Add ((nuint)value); }
		public NSIndexSet (int value) : this ((nint)value) { }

		internal NSIndexSet (IEnumerable<nuint> indexes) { _indexes.UnionWith (indexes); }

		public nuint Count => (nuint)_indexes.Count;

		public IEnumerator<nuint> GetEnumerator () => _indexes.GetEnumerator ();

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	public partial class NSMutableIndexSet : NSIndexSet
	{
		public void Add (nuint index) => _indexes.Add (index);
	}

	public partial class NSSet : NSObject, IEnumerable<NSObject>
	{
		readonly List<NSObject> _items;

		public NSSet (params NSObject [] objs) { _items = objs.Distinct ().ToList (); }

		public nuint Count => (nuint)_items.Count;

		public IEnumerator<NSObject> GetEnumerator () => _items.GetEnumerator ();

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	public enum NSDataBase64EncodingOptions : ulong { None = 0 }

	public partial class NSData : NSObject
	{
		internal NSData (byte [] bytes) { Bytes = bytes; }

		internal byte [] Bytes { get; }

		public string GetBase64EncodedString (NSDataBase64EncodingOptions options) => Convert.ToBase64String (Bytes);
	}

	public partial class NSUrl : NSObject
	{
		readonly string _urlString;

		public NSUrl (string urlString) { _urlString = urlString; }

		public string Path => Uri.TryCreate (_urlString, UriKind.Absolute, out var uri) && uri.IsFile ? uri.LocalPath : _urlString;

		public override string ToString () => _urlString;
	}

	public partial class NSAttributedString : NSObject
	{
		public NSAttributedString (string str) { Value = str ?? ""; }

		public string Value { get; protected set; }

		public nint Length => Value.Length;

		public override string ToString () => Value;
	}

	/// <summary>Text with attributes: the attributes are kept by range; measuring is an estimate, nothing is drawn.</summary>
	public partial class NSMutableAttributedString : NSAttributedString
	{
		readonly List<(NSString Key, NSObject Value, NSRange Range)> _attributes = new List<(NSString, NSObject, NSRange)> ();

		public NSMutableAttributedString (string str) : base (str) { }
		public NSMutableAttributedString (NSAttributedString other) : base (other?.Value) { }

		public void AddAttribute (NSString attributeName, NSObject value, NSRange range) => _attributes.Add ((attributeName, value, range));

		public void BeginEditing () { }

		public void EndEditing () { }

		/// <summary>An estimate of the text's size: 7 points a character, 17 a line, wrapped at the width.</summary>
		public CGRect BoundingRectWithSize (CGSize size, AppKit.NSStringDrawingOptions options)
		{
			var lines = Value.Split ('\n');
			var longest = lines.Max (l => l.Length) * 7;
			var width = Math.Min (longest, (double)size.Width);
			var wrapped = lines.Sum (l => Math.Max (1, (int)Math.Ceiling (l.Length * 7 / Math.Max (1, width))));
			return new CGRect (0, 0, width, wrapped * 17);
		}

		public void DrawInRect (CGRect rect) { }
	}

	public partial struct NSRange
	{
		public NSRange (nint start, nint len) { Location = start; Length = len; }

		public nint Location;
		public nint Length;
	}

	/// <summary>The notification center in memory: observers of a name (and, where given, of one sender).</summary>
	public partial class NSNotificationCenter : NSObject
	{
		sealed class Observer : NSObject
		{
			public string Name;
			public Action<NSNotification> Handler;
			public NSObject Sender;
		}

		readonly List<Observer> _observers = new List<Observer> ();

		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter ();

		public NSObject AddObserver (NSString aName, Action<NSNotification> notify, NSObject fromObject)
		{
			var observer = new Observer { Name = aName, Handler = notify, Sender = fromObject };
			lock (_observers)
				_observers.Add (observer);
			return observer;
		}

		public void RemoveObserver (NSObject observer)
		{
			lock (_observers)
				_observers.Remove (observer as Observer);
		}

		public void PostNotificationName (string aName, NSObject anObject)
		{
			List<Observer> observers;
			lock (_observers)
				observers = _observers.Where (o => o.Name == aName && (o.Sender == null || o.Sender == anObject)).ToList ();
			var notification = new NSNotification (aName, anObject);
			foreach (var observer in observers)
				observer.Handler (notification);
		}
	}

	public partial interface INSCoding
	{
		void EncodeTo (NSCoder encoder);
	}

	public partial interface INSSecureCoding : INSCoding
	{
	}

	/// <summary>A keyed coder in memory: the values of an object by key, and the object's class.</summary>
	public partial class NSCoder
	{
		internal readonly Dictionary<string, NSObject> Values = new Dictionary<string, NSObject> ();

		public void Encode (NSObject obj, string key) => Values [key] = obj;

		public NSObject DecodeObject (string key) => Values.TryGetValue (key, out var value) ? value : null;
	}

	/// <summary>Keyed archiving in memory: the archive holds the coder the object wrote itself into.</summary>
	public partial class NSKeyedArchiver : NSCoder
	{
		internal sealed class Archive : NSData
		{
			public Archive (Type type, NSCoder coder) : base (new byte [0]) { Type = type; Coder = coder; }
			public Type Type { get; }
			public NSCoder Coder { get; }

			/// <summary>Unarchives: a new object of the archived class made through its (NSCoder) constructor.</summary>
			public NSObject Unarchive () => (NSObject)Activator.CreateInstance (Type, Coder);
		}

		public static NSData ArchivedDataWithRootObject (NSObject root)
		{
			var coder = new NSKeyedArchiver ();
			((INSCoding)root).EncodeTo (coder);
			return new Archive (root.GetType (), coder);
		}
	}

	public partial class NSFormatter : NSObject
	{
		public virtual bool IsPartialStringValid (string partialString, out string newString, out NSString error)
		{
			newString = null;
			error = null;
			return true;
		}
	}

	public partial class NSNumberFormatter : NSFormatter
	{
	}

	public partial class NSObject
	{
		/// <summary>Wraps a managed value (a number or a string) as the host does.</summary>
		public static NSObject FromObject (object obj) => obj is NSObject ns ? ns : new NSValue (obj);
	}

	public partial class NSValue : NSObject
	{
		internal NSValue (object value) { Value = value; }

		internal object Value { get; }

		public override string ToString () => Convert.ToString (Value, System.Globalization.CultureInfo.InvariantCulture);
	}
}
