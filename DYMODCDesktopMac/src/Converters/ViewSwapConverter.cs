using System;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.DCDesktop.Mac.CustomControllers;

namespace DYMO.DCDesktop.Mac.Converters
{
	/// <summary>
	/// Binds a view model property to a view swap controller's CurrentViewController: a view model becomes the
	/// controller its view swap delegate pairs with it, and back.
	/// </summary>
	public class ViewSwapConverter : IValueConverter<NSViewController>
	{
		private readonly IViewSwapDelegate _viewSwapDelegate;

		public ViewSwapConverter(IViewSwapDelegate viewSwapDelegate)
		{
			_viewSwapDelegate = viewSwapDelegate;
		}

		public Func<object, NSViewController> PropertyGetConverter => vm => (NSViewController)_viewSwapDelegate.PropertySetConverter((BasePropertyNotify)vm);

		public Func<NSViewController, object> PropertySetConverter => vc => _viewSwapDelegate.PropertyGetConverter(vc);
	}
}
