using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.MVVM.Binding;

namespace DYMO.DCDesktop.Mac.CustomControllers
{
	/// <summary>
	/// The controllers a view swap controller can show, each paired with the view model it shows; as a converter it
	/// turns a controller into its view model (get) and a view model into its controller (set).
	/// </summary>
	public interface IViewSwapDelegate : IViewSwapLoader, IValueConverter<BasePropertyNotify>
	{
	}
}
