// Stand-in for the AppKit drawing types of the macOS SDK that the desktop app's UI uses (NSImage, NSFont, NSColor's
// named colours, NSBezierPath, NSGraphicsContext, NSGradient, NSShadow, NSCursor, NSBitmapImageRep, NSColorSpace,
// NSStringAttributeKey): values are kept; drawing does nothing. Images by name are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public partial class NSImage : NSObject
	{
		readonly byte [] _data = new byte [0];

		public NSImage () { }

		/// <summary>An image from a file: its bytes are kept.</summary>
		public NSImage (string fileName)
		{
			Name = Path.GetFileNameWithoutExtension (fileName);
			if (File.Exists (fileName))
				_data = File.ReadAllBytes (fileName);
		}

		NSImage (byte [] data) { _data = data; }

		/// <summary>A blank placeholder image carrying the name asked for.</summary>
		public static NSImage ImageNamed (string name) => new NSImage { Name = name };

		public static NSImage FromStream (Stream stream)
		{
			using (var memory = new MemoryStream ()) {
				stream.CopyTo (memory);
				return new NSImage (memory.ToArray ());
			}
		}

		public virtual string Name { get; set; }

		public virtual CGSize Size { get; set; }

		public NSImageRep [] Representations () => new NSImageRep [] { new NSBitmapImageRep (_data) };

		/// <summary>The image's bytes as they were read (the stand-in does not convert between file types).</summary>
		public NSData AsTiff () => new NSData (_data);
	}

	public partial class NSImageRep : NSObject
	{
	}

	public partial class NSBitmapImageRep : NSImageRep
	{
		readonly byte [] _data;

		internal NSBitmapImageRep (byte [] data) { _data = data; }

		public NSBitmapImageRep (NSData data) : this (data.Bytes) { }

		/// <summary>The image's bytes as they were read (the stand-in does not convert between file types).</summary>
		public NSData RepresentationUsingTypeProperties (NSBitmapImageFileType storageType) => new NSData (_data);
	}

	public partial class NSFont : NSObject
	{
		NSFont (string familyName, nfloat size, NSFontSymbolicTraits traits)
		{
			FamilyName = familyName;
			PointSize = size;
			FontDescriptor = new NSFontDescriptor (traits);
		}

		public string FamilyName { get; }

		public nfloat PointSize { get; }

		public NSFontDescriptor FontDescriptor { get; }

		public static NSFont FromFontName (string fontName, nfloat fontSize)
		{
			var traits = (fontName.Contains ("Bold") ? NSFontSymbolicTraits.Bold : 0) | (fontName.Contains ("Italic") ? NSFontSymbolicTraits.Italic : 0);
			return new NSFont (fontName.Split ('-') [0], fontSize, traits);
		}

		public static NSFont SystemFontOfSize (nfloat fontSize) => new NSFont (".AppleSystemUIFont", fontSize, 0);

		public static NSFont SystemFontOfSize (nfloat fontSize, nfloat weight) => new NSFont (".AppleSystemUIFont", fontSize, weight >= NSFontWeight.Bold ? NSFontSymbolicTraits.Bold : 0);
	}

	public partial class NSFontDescriptor : NSObject
	{
		internal NSFontDescriptor (NSFontSymbolicTraits traits) { SymbolicTraits = traits; }

		public NSFontSymbolicTraits SymbolicTraits { get; }
	}

	public partial class NSColor
	{
		public static NSColor Clear => new NSColor (0, 0, 0, 0);
		public static NSColor White => new NSColor (1, 1, 1, 1);
		public static NSColor LightGray => new NSColor ((nfloat)(2 / 3.0), (nfloat)(2 / 3.0), (nfloat)(2 / 3.0), 1);
		public static NSColor Red => new NSColor (1, 0, 0, 1);
		public static NSColor SystemGreenColor => new NSColor ((nfloat)0.2, (nfloat)0.78, (nfloat)0.35, 1);

		public static NSColor FromRgb (nfloat red, nfloat green, nfloat blue) => new NSColor (red, green, blue, 1);

		public static NSColor FromDeviceCymk (nfloat cyan, nfloat magenta, nfloat yellow, nfloat black) =>
			new NSColor ((1 - cyan) * (1 - black), (1 - magenta) * (1 - black), (1 - yellow) * (1 - black), 1);

		/// <summary>A colour that tiles an image: the stand-in keeps no pattern, so it is clear.</summary>
		public static NSColor FromPatternImage (NSImage image) => Clear;

		public virtual void Set () { }
		public virtual void SetStroke () { }
	}

	public partial class NSBezierPath : NSObject
	{
		readonly List<(NSBezierPathElement Element, CGPoint [] Points)> _elements = new List<(NSBezierPathElement, CGPoint [])> ();

		public virtual nfloat LineWidth { get; set; } = 1;

		public nint ElementCount => _elements.Count;

		public NSBezierPathElement ElementAt (nint index, out CGPoint [] points)
		{
			points = _elements [(int)index].Points;
			return _elements [(int)index].Element;
		}

		public void MoveTo (CGPoint point) => _elements.Add ((NSBezierPathElement.MoveTo, new [] { point }));

		public void LineTo (CGPoint point) => _elements.Add ((NSBezierPathElement.LineTo, new [] { point }));

		public void ClosePath () => _elements.Add ((NSBezierPathElement.ClosePath, new CGPoint [0]));

		/// <summary>An arc as its end points joined by a line (the stand-in does not curve).</summary>
		public void AppendPathWithArc (CGPoint center, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise)
		{
			CGPoint At (nfloat degrees) => new CGPoint (center.X + radius * Math.Cos (degrees * Math.PI / 180), center.Y + radius * Math.Sin (degrees * Math.PI / 180));
			MoveTo (At (startAngle));
			LineTo (At (endAngle));
		}

		public void AppendPathWithRoundedRect (CGRect rect, nfloat xRadius, nfloat yRadius)
		{
			MoveTo (rect.Location);
			LineTo (new CGPoint (rect.Right, rect.Top));
			LineTo (new CGPoint (rect.Right, rect.Bottom));
			LineTo (new CGPoint (rect.Left, rect.Bottom));
			ClosePath ();
		}

		public void Stroke () { }
		public void Fill () { }
	}

	public partial class NSGraphicsContext : NSObject
	{
		public static NSGraphicsContext CurrentContext { get; } = new NSGraphicsContext ();

		public CGContext CGContext => new CGContext ();
	}

	public partial class NSGradient : NSObject
	{
		public NSGradient (NSColor [] colors, double [] locations, NSColorSpace colorSpace) { }

		public void DrawInRect (CGRect rect, nfloat angle) { }
	}

	public partial class NSShadow : NSObject
	{
	}

	public partial class NSCursor : NSObject
	{
		public static NSCursor ArrowCursor { get; } = new NSCursor ();
		public static NSCursor PointingHandCursor { get; } = new NSCursor ();
		public static NSCursor ClosedHandCursor { get; } = new NSCursor ();

		public void Set () { }
	}

	public partial class NSColorSpace : NSObject
	{
		public static NSColorSpace GenericRGBColorSpace { get; } = new NSColorSpace ();
	}

	public static partial class NSStringAttributeKey
	{
		public static NSString Font { get; } = new NSString ("NSFont");
		public static NSString ForegroundColor { get; } = new NSString ("NSColor");
		public static NSString Cursor { get; } = new NSString ("NSCursor");
	}
}
