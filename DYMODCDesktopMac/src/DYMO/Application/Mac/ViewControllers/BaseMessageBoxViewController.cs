/*
 * Base view controller for message-box dialogs backed by a BaseMessageBoxViewModel. Every
 * constructor runs the overridable Initialize hook, and the window is made transparent just before
 * the view appears. When a ViewSwapController is added as a child, it is kept and shown the view
 * controller built from the view model's Content, so each dialog's body comes from its view model.
 */
using AppKit;
using DYMO.Application.Mac.Helpers;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.ViewModels.Dialogs;
using Foundation;

namespace DYMO.Application.Mac.ViewControllers
{
	public abstract class BaseMessageBoxViewController<T> : BaseVMNoNewViewController<T> where T : BaseMessageBoxViewModel
	{
		private ViewSwapController _swapController;

		#region Constructors

		[CreateInstance]
		public BaseMessageBoxViewController(string name, NSBundle bundle) : base(name, bundle)
		{
			Initialize();
		}

		// Called when created from unmanaged code
		public BaseMessageBoxViewController(System.IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public BaseMessageBoxViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		#endregion

		#region Lifecycle management

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();

			View.Window.MakeTransparent();
		}

		#endregion

		#region Parent/child view controller management

		public override void AddChildViewController(NSViewController childViewController)
		{
			base.AddChildViewController(childViewController);

			// Other child types are only added, so the swap controller is set just before
			// InitChildViewController uses it.
			if (childViewController is ViewSwapController)
			{
				_swapController = (ViewSwapController)childViewController;
				InitChildViewController();
			}
		}

		#endregion

		#region Private and protected functions

		protected virtual void Initialize()
		{
		}

		private void InitChildViewController()
		{
			// When Content is null, the swap controller keeps whatever view it already shows.
			if(ViewModel.Content != null)
			_swapController.CurrentViewController = ViewModel.Content.GetViewController();
		}

		#endregion
	}
}
