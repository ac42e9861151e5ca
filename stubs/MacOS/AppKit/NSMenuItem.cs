// Stand-in for AppKit.NSMenuItem of the macOS SDK: its title, state and enabling are kept; choosing it raises Activated.
using System;
using Foundation;

namespace AppKit
{
	public partial class NSMenuItem : NSObject
	{
		public NSMenuItem () { }
		public NSMenuItem (IntPtr handle) : base (handle) { }

		public virtual bool Enabled { get; set; } = true;

		public virtual NSCellStateValue State { get; set; }

		public event EventHandler Activated;
	}
}
