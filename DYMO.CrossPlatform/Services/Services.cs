using System.Collections.Generic;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.CrossPlatform.Services.Interfaces
{
	/// <summary>
	/// The user's preferences.
	/// </summary>
	public interface IPreferenceService
	{
		/// <summary>A new label object of the kind T with the properties the user last chose for that kind.</summary>
		T GetDefaultLabelObject<T> ();
	}
}

namespace DYMO.CrossPlatform.Services.Events
{
	/// <summary>The label's errors changed; payload: whether there are any.</summary>
	public class LabelErrorsForMacChangedEvent : DYMOEvent<bool> { }

	/// <summary>Select these objects on the label; payload: their names.</summary>
	public class SelectLabelObjectsEvent : DYMOEvent<IEnumerable<string>> { }

	/// <summary>The favourite clip art changed; the event type itself is the message.</summary>
	public class FavoriteClipArtChangedEvent : DYMOEvent<object> { }

	/// <summary>The favourite images changed; the event type itself is the message.</summary>
	public class FavoriteImagesChangedEvent : DYMOEvent<object> { }

	/// <summary>The favourite labels changed; the event type itself is the message.</summary>
	public class FavoriteChangedEvent : DYMOEvent<object> { }

	/// <summary>Close the dialog window that is open.</summary>
	public class CloseActiveDialogWindow : DYMOEvent<bool> { }

	/// <summary>Close the lightbox; the event type itself is the message.</summary>
	public class LightboxCloseEvent : DYMOEvent<object> { }

	/// <summary>Show the settings; payload: the sender, passed to the settings command.</summary>
	public class ShowSettingsEvent : DYMOEvent<object> { }
}
