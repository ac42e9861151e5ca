using System;

using Foundation;
using AppKit;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
	/// <summary>
	/// Popover content controller loaded from the "PopOver" nib, with a transparent background.
	/// </summary>
	[Register("PopOverController")]
	public class PopOverController : NSViewController
	{
		public PopOverController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		
		[Export("initWithCoder:")]
		public PopOverController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		
		public PopOverController() : base("PopOver", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{

		}		

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
		}

		public override void ViewDidAppear()
		{
			base.ViewDidAppear();
			
			// Set in ViewDidAppear, after the view is on screen; this line assumes the view
			// already has a layer, since View.Layer is used directly.
			View.Layer.BackgroundColor = UIColors.Transparent.CGColor;
		}

		[Outlet]
		private NSCollectionView _collectionView { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_collectionView != null)
			{
				_collectionView.Dispose();
				_collectionView = null;
			}
		}
	}
}
