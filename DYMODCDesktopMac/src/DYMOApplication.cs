using System.Reflection;
using AppKit;
using DYMO.Application.AllPlatforms;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.DCDesktop.Mac
{
	/// <summary>
	/// Sets up what the app stands on before its main view model is built: the host, the log and the service
	/// locator.
	/// </summary>
	public static class DYMOApplication
	{
		public static void Init()
		{
			NSApplication.Init();

			DYMOLog.Info("Starting " + Assembly.GetExecutingAssembly().GetName().Version);

			// The service locator finds the exports of the assemblies loaded: the shared library is loaded here, and
			// the main-thread helper is resolved so that events delivered on the main thread reach the host's.
			new Initializer().DoNothing();
			// The sign-in services (a stand-in here: stubs/SignIn) are found once their assembly is loaded.
			Assembly.Load("SignIn");
			ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper>();
		}
	}
}
