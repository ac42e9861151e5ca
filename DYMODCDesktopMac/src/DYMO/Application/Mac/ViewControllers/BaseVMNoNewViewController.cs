using System;
using Foundation;

namespace DYMO.Application.Mac.ViewControllers
{
	/// <summary>
	/// A view controller of a view model that is handed in through ViewModel.
	/// </summary>
	public abstract class BaseVMNoNewViewController<T> : BaseViewController
	{
		private T _viewModel;

		#region Constructors

		public BaseVMNoNewViewController(string name, NSBundle bundle) : base(name, bundle)
		{
		}

		// Called when created from unmanaged code
		public BaseVMNoNewViewController(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public BaseVMNoNewViewController(NSCoder coder) : base(coder)
		{
		}

		#endregion

		public T ViewModel
		{
			get { return _viewModel; }
			set
			{
				_viewModel = value;
				OnViewModelSet();
			}
		}

		/// <summary>
		/// Called after ViewModel is set.
		/// </summary>
		protected virtual void OnViewModelSet()
		{
		}
	}
}
