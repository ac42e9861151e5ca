using AppKit;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	/// <summary>
	/// A menu row that can show a check mark at its left, for the choice in force.
	/// </summary>
	public abstract class BaseCheckedMenuItemView : BaseSelectableMenuItemView
	{
		private NSImageView _checkImageView;
		private bool _checked;

		protected BaseCheckedMenuItemView(NSMenuItem menuItem) : base(menuItem)
		{
		}

		protected BaseCheckedMenuItemView(NSMenuItem menuItem, CGRect frame) : base(menuItem, frame)
		{
		}

		public bool Checked
		{
			get => _checked;
			set
			{
				_checked = value;
				if (_checkImageView != null)
				{
					_checkImageView.Hidden = !value;
				}
			}
		}

		/// <summary>
		/// Places the check mark, 14 points square, 3 points from the left edge and centred in the height.
		/// </summary>
		protected virtual void LayoutControls()
		{
			_checkImageView = new NSImageView(new CGRect(3, (Frame.Height - 14) / 2, 14, 14));
			_checkImageView.Image = NSImage.ImageNamed("check");
			_checkImageView.Hidden = !Checked;
			AddSubview(_checkImageView);
		}
	}
}
