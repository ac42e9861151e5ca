// Stand-in for the AppKit enumerations and constant classes of the macOS SDK that the desktop app names (the values are
// the host's where they are flags or compared).
using System;
using Foundation;

namespace AppKit
{
	public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }

	public enum NSTextAlignment : ulong { Left = 0, Right = 1, Center = 2, Natural = 4 }

	public enum NSFocusRingType : ulong { None = 1, Exterior = 2 }

	public enum NSBoxType : ulong { Custom = 4, NSBoxCustom = 4 }

	public enum NSTitlePosition : ulong { NoTitle = 0 }

	public enum NSBorderType : ulong { NoBorder = 0, LineBorder = 1 }

	[Flags]
	public enum NSTrackingAreaOptions : ulong
	{
		MouseEnteredAndExited = 0x01, MouseMoved = 0x02, ActiveInKeyWindow = 0x20, ActiveInActiveApp = 0x40, ActiveAlways = 0x80
	}

	[Flags]
	public enum NSViewResizingMask : ulong { WidthSizable = 2, HeightSizable = 16 }

	[Flags]
	public enum NSWindowStyle : ulong { Borderless = 0, Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8 }

	public enum NSWindowButton : ulong { CloseButton = 0, MiniaturizeButton = 1, ZoomButton = 2 }

	public enum NSBackingStore : ulong { Buffered = 2 }

	public enum NSWindowLevel : long { Floating = 3 }

	public enum NSWindowTitleVisibility : long { Visible = 0 }

	public enum NSButtonType : ulong { Switch = 3, Radio = 4, MomentaryPushIn = 7 }

	public enum NSBezelStyle : ulong { RoundRect = 12, Circular = 7, ShadowlessSquare = 6 }

	public enum NSCellImagePosition : ulong { ImageOnly = 1, ImageLeft = 2, ImageLeading = 7 }

	public enum NSLineBreakMode : ulong { TruncatingTail = 4 }

	public enum NSEventType : ulong { LeftMouseDown = 1, LeftMouseUp = 2, RightMouseDown = 3 }
	public enum NSRectEdge : ulong { MinXEdge = 0, MinYEdge = 1, MaxXEdge = 2, MaxYEdge = 3 }
	public enum NSPopoverBehavior : long { ApplicationDefined = 0, Transient = 1, Semitransient = 2 }

	[Flags]
	public enum NSStringDrawingOptions : long { UsesLineFragmentOrigin = 1, UsesFontLeading = 2 }

	public enum NSTableViewRowSizeStyle : long { Medium = 2 }

	public enum NSUserInterfaceLayoutOrientation : long { Horizontal = 0, Vertical = 1 }

	public enum NSStackViewGravity : long { Top = 1, Leading = 1 }

	public enum NSLayoutAttribute : long { CenterX = 9, CenterY = 10 }

	public enum NSTextFieldBezelStyle : ulong { Rounded = 1 }

	public enum NSBitmapImageFileType : ulong { Png = 4 }

	[Flags]
	public enum NSFontSymbolicTraits : uint { Italic = 1, Bold = 2 }

	public enum NSViewLayerContentsRedrawPolicy : long { OnSetNeedsDisplay = 1 }

	public enum NSPasteboardReadingOptions : ulong { AsPropertyList = 2, AsKeyedArchive = 4 }

	public enum NSBezierPathElement : ulong { MoveTo = 0, LineTo = 1, CurveTo = 2, ClosePath = 3 }

	/// <summary>The standard font weights, as the host gives them.</summary>
	public static partial class NSFontWeight
	{
		public static nfloat Medium => (nfloat)0.23;
		public static nfloat Bold => (nfloat)0.4;
	}

	public static partial class NSCollectionElementKind
	{
		public static NSString SectionHeader { get; } = new NSString ("UICollectionElementKindSectionHeader");
	}
}
