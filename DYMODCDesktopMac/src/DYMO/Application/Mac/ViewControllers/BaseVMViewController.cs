using System;
using Foundation;

namespace DYMO.Application.Mac.ViewControllers
{
	/// <summary>
	/// A view controller that creates its own view model when it is created.
	/// </summary>
	public abstract class BaseVMViewController<T> : BaseVMNoNewViewController<T> where T : new()
	{
		#region Constructors

		public BaseVMViewController(string name, NSBundle bundle) : base(name, bundle)
		{
			ViewModel = new T();
		}

		// Called when created from unmanaged code
		public BaseVMViewController(IntPtr handle) : base(handle)
		{
			ViewModel = new T();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public BaseVMViewController(NSCoder coder) : base(coder)
		{
			ViewModel = new T();
		}

		#endregion
	}
}
