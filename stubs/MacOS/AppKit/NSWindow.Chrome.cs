// Part of the stand-in for AppKit.NSWindow of the macOS SDK: its frame and title bar settings are kept; nothing is drawn.
using System.Collections.Generic;

namespace AppKit
{
	public partial class NSWindow
	{
		readonly Dictionary<NSWindowButton, NSButton> _standardButtons = new Dictionary<NSWindowButton, NSButton> ();

		public virtual bool IsOpaque { get; set; } = true;

		public virtual NSColor BackgroundColor { get; set; }

		public virtual bool TitlebarAppearsTransparent { get; set; }

		public virtual bool IsMovable { get; set; } = true;

		public virtual NSWindowStyle StyleMask { get; set; } = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable;

		/// <summary>The close, miniaturize and zoom buttons of a titled window; none for a borderless one.</summary>
		public virtual NSButton StandardWindowButton (NSWindowButton button)
		{
			if ((StyleMask & NSWindowStyle.Titled) == 0)
				return null;
			if (!_standardButtons.TryGetValue (button, out var result))
				_standardButtons [button] = result = new NSButton ();
			return result;
		}
	}
}
