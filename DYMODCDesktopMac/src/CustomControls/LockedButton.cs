/*
 * A borderless, image-only toggle button for locking the layout. Each activation flips IsLocked,
 * whose setter swaps between the locked and unlocked images and raises IsLockedChanged.
 */
using System;

using AppKit;
using Foundation;

using DYMO.DCDesktop.Mac.Localization;
using ObjCRuntime;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register ("LockedButton")]
	public class LockedButton : NSButton
	{
		public event EventHandler IsLockedChanged;
		bool _isLocked = false;

		public LockedButton(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public LockedButton(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
			ToolTip = ActionBarLoc.LockLayout;
			Cell = new NSButtonCell();
			Image = UnLockedImage;
			SetButtonType(NSButtonType.MomentaryPushIn);
			BezelStyle = NSBezelStyle.ShadowlessSquare;
			Bordered = false;
			ImagePosition = NSCellImagePosition.ImageOnly;
			Transparent = false;
			Title = "";
			Activated += LockedButton_Activated;
		}

		private void LockedButton_Activated(object sender, EventArgs e)
		{
			// Goes through the property so the image and the event update together.
			IsLocked = !IsLocked;
		}

		/// <summary>
		/// Images are looked up by name on every access rather than stored.
		/// </summary>
		NSImage LockedImage {
			get {
				return NSImage.ImageNamed("locked");
			}
		}
		NSImage UnLockedImage {
			get {
				return NSImage.ImageNamed("Unlocked");
			}
		}

		public bool IsLocked {
			get {
				return _isLocked;
			}
			set {
				// Assigning the current value does nothing and raises no event; setting the value
				// from code still changes the image and raises the event.
				if(value != IsLocked) {
					_isLocked = value;
					if (_isLocked) {
						Image = LockedImage;
					} else {
						Image = UnLockedImage;
					}
					if(IsLockedChanged != null) {
						IsLockedChanged(this, EventArgs.Empty);
					}
				}
			}
		}
	}
}
