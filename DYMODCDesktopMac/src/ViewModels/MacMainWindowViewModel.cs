/*
 * Main window view model for Mac. Its constructor routes ShowSettingsEvent to SettingsCommand,
 * records the executing assembly's version, creates the command view model exposed as VMExtended
 * and applies the saved interface language.
 */
using System;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.ViewModels;
using DYMO.CrossPlatform.Services.Events;
using AppKit;
using DYMO.CrossPlatform.Services;
using System.Reflection;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace DYMO.DCDesktop.Mac.ViewModels
{
	public class MacMainWindowViewModel : MainWindowViewModel
	{
		public ApplicationCommandsViewModel VMExtended { get; set; }
		public bool IsDirty { get { return _isDirty; } }

		public MacMainWindowViewModel()
		{
			EventService.GetEvent<ShowSettingsEvent>().Subscribe(sender => SettingsCommand.Execute(sender));
			DesktopPreferenceService.SetAssemblyVersion(Assembly.GetExecutingAssembly().GetName().Version);
			VMExtended = new ApplicationCommandsViewModel();
			SetLanguage();
		}

		void SetLanguage()
		{
			var prefs = DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance
														  .CreateServiceFromInterface<IDesktopPreferenceService>().Value;
			var lang = prefs.GetLanguages();
			var currentLang = prefs.Language;
			// The stored code "pt" is mapped to "pt-BR" to match a culture name; if no listed
			// culture matches, the cultures are left unchanged.
			if (currentLang == "pt") currentLang = "pt-BR";
			var selectedLang = lang.FirstOrDefault(u => u.Name == currentLang);
			if (selectedLang != null)
			{
				// The defaults affect threads created later; the current thread's UI culture is
				// set separately below.
				CultureInfo.DefaultThreadCurrentCulture = selectedLang;
				CultureInfo.DefaultThreadCurrentUICulture = selectedLang;
				Thread.CurrentThread.CurrentUICulture = selectedLang;
			}
		}

		protected override void CallCloseApp()
		{
			// After the base close steps run, the whole application is terminated.
			base.CallCloseApp();
			NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
		}
	}
}
