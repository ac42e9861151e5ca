using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Interfaces;

namespace DYMO.DCDesktop.Services
{
	/// <summary>
	/// The help tips: each page's tips, in the order of its tour. Setting the current tip shows it through
	/// CurrentHelpTipChangedEvent, with its place among the tips of its tour that the user did not close for good
	/// (kept in the preferences); next and previous step through those.
	/// </summary>
	[DYMOServiceExport(typeof(IHelpService))]
	public class HelpService : IHelpService
	{
		/// <summary>The design page's tips: the add button, the align buttons, the object properties panel.</summary>
		public static readonly IList<HelpTipToken> DesignPageTips = new[] { new HelpTipToken("AddButton"), new HelpTipToken("AlignButtons"), new HelpTipToken("ObjectProperties") };

		/// <summary>The new label page's tips: the printer and the label type.</summary>
		public static readonly IList<HelpTipToken> NewLabelPageTips = new[] { new HelpTipToken("SelectPrinter"), new HelpTipToken("SelectConsumable") };

		HelpTipToken _current;

		IDesktopPreferenceService Preferences => ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService>();

		/// <summary>The tips still shown of the tour that holds the token.</summary>
		List<HelpTipToken> Tour(HelpTipToken token) => new[] { DesignPageTips, NewLabelPageTips }.FirstOrDefault(t => t.Contains(token))?
			.Where(t => !Preferences.HiddenHelpTips.Contains(t.Name)).ToList() ?? new List<HelpTipToken>();

		public HelpTipToken CurrentHelpTipToken
		{
			get { return _current; }
			set
			{
				_current = value;
				var tour = Tour(value);
				ServiceLocator.Instance.CreateTypeFromInterface<IDYMOEventService>().GetEvent<CurrentHelpTipChangedEvent>()
					.Publish(value == null ? null : new HelpTipBundle { HelpTipToken = value, TipIndex = tour.IndexOf(value), TipCount = tour.Count }, this);
			}
		}

		public HelpTipToken NextHelpTipToken => Tour(_current).SkipWhile(t => t != _current).Skip(1).FirstOrDefault();

		public HelpTipToken PreviousHelpTipToken => Tour(_current).TakeWhile(t => t != _current).LastOrDefault();

		public void DoNotShowAgain(HelpTipToken token) => Preferences.HideHelpTip(token.Name);

		/// <summary>Shows the first of the tips that the user did not close for good, if any.</summary>
		public void ShowTips(IList<HelpTipToken> tips)
		{
			var first = tips.FirstOrDefault(t => !Preferences.HiddenHelpTips.Contains(t.Name));
			if (first != null)
				CurrentHelpTipToken = first;
		}
	}
}
