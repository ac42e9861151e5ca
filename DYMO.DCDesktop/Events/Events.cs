using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.DCDesktop.Events
{
	/// <summary>
	/// Show a view model in its dialog over the main window.
	/// </summary>
	public class ShowDialogWindowEvent : DYMOEvent<ShowDialogWindowPacket> { }

	public class ShowDialogWindowPacket
	{
		public BaseViewModel ViewModel { get; set; }

		/// <summary>The dialog's size; null keeps the size of its view.</summary>
		public DialogSize SuggestedSize { get; set; }

		/// <summary>Where the dialog opens; null centres it on the main window.</summary>
		public DialogLocation StartingLocation { get; set; }
	}

	public class DialogSize
	{
		public float Width { get; set; }

		public float Height { get; set; }
	}

	public class DialogLocation
	{
		public float X { get; set; }

		public float Y { get; set; }
	}

	/// <summary>
	/// Dim the main window; where the content is a view model, it is shown as a dialog.
	/// </summary>
	public class LightboxRequestedEvent : DYMOEvent<LightBoxRequest> { }

	public class LightBoxRequest
	{
		public object Content { get; set; }
	}
}

namespace DYMO.CrossPlatform.Services.Events
{
	/// <summary>The help tip shown changed; payload: the tip, or null when none is shown.</summary>
	public class CurrentHelpTipChangedEvent : DYMOEvent<DCDesktop.HelpTipBundle> { }

	/// <summary>The imported data changed; payload: the new table, null when the data was removed.</summary>
	public class DataTableChangedEvent : DYMOEvent<LabelAPI.DataTable> { }

	/// <summary>Another printer was chosen.</summary>
	public class PrinterChangedEvent : DYMOEvent<PrinterChange> { }

	public class PrinterChange
	{
		public LabelAPI.Interfaces.IPrinter Printer { get; set; }
	}

	/// <summary>A printer was connected or disconnected; payload: its communication.</summary>
	public class PrinterConnectionChangedEvent : DYMOEvent<LabelAPI.Public.Interfaces.IPrinterCommunication> { }
}

namespace DYMO.DCDesktop
{
	/// <summary>
	/// Names a help tip; its texts are the help bubble strings "Name" + "Header" and "Content".
	/// </summary>
	public class HelpTipToken
	{
		public HelpTipToken(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	/// <summary>
	/// A help tip with its place among the tips of its tour.
	/// </summary>
	public class HelpTipBundle
	{
		public HelpTipToken HelpTipToken { get; set; }

		public int TipIndex { get; set; }

		public int TipCount { get; set; }
	}
}
