using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Interfaces;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// A view model with the services most view models use, each resolved from the service locator on first use.
	/// </summary>
	public class BaseViewModelWithServices : BaseViewModel
	{
		IDYMOEventService _eventService;
		IDesktopPreferenceService _desktopPreferenceService;
		IDesktopUserInteractionService _userInteractionService;
		ILabelService _labelService;

		public IDYMOEventService EventService => _eventService ?? (_eventService = ServiceLocator.Instance.CreateTypeFromInterface<IDYMOEventService>());

		public IDesktopPreferenceService DesktopPreferenceService => _desktopPreferenceService ?? (_desktopPreferenceService = ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService>());

		public IDesktopUserInteractionService UserInteractionService => _userInteractionService ?? (_userInteractionService = ServiceLocator.Instance.CreateTypeFromInterface<IDesktopUserInteractionService>());

		public ILabelService LabelService => _labelService ?? (_labelService = ServiceLocator.Instance.CreateTypeFromInterface<ILabelService>());
	}
}
