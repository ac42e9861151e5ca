using AppKit;
using DYMO.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.PlatformSpecific;

namespace DYMO.Application.Mac
{
	/// <summary>
	/// The machine's font families (the label engine's helper), registered with the service locator.
	/// </summary>
	[DYMOExport(typeof(IFontFamilyHelper), true)]
	public class MacFontFamilyHelper : FontFamilyHelper
	{
	}

	/// <summary>
	/// The screen's resolution: 96 dpi like ScreenResolutionFactory, scaled by the screen's backing scale factor.
	/// </summary>
	[DYMOExport(typeof(IScreenDPIHelper), true)]
	public class MacScreenDPIHelper : IScreenDPIHelper
	{
		public uint GetScreenDPI() => 96;

		public float GetScreenScale() => (float)NSScreen.MainScreen.BackingScaleFactor;
	}
}
