using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Interfaces
{
	/// <summary>
	/// The answer of a message box.
	/// </summary>
	public enum DYMOMessageBoxResult
	{
		OK,
		Cancel,
		Yes,
		No
	}

	/// <summary>
	/// The user's settings of the desktop app, kept in a settings file in the user's folder.
	/// </summary>
	public interface IDesktopPreferenceService : System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>The UI language (a culture name); the system's where none was chosen.</summary>
		string Language { get; set; }

		/// <summary>The units rulers, sizes and margins are shown in.</summary>
		EMeasurementType CurrentMeasurementType { get; set; }

		/// <summary>The languages the app offers.</summary>
		List<CultureInfo> GetLanguages();

		/// <summary>The version of the running app.</summary>
		void SetAssemblyVersion(Version version);

		/// <summary>The label files opened last, newest first.</summary>
		IEnumerable<FavoriteLabelWrapper> RecentlyOpenedLabels { get; }

		void AddRecentlyOpenedLabel(string path);

		/// <summary>The label files the user starred on the open page, newest first.</summary>
		IEnumerable<FavoriteLabelWrapper> FavoriteLabels { get; }

		void SetFavoriteLabel(string path, bool isFavorite);

		/// <summary>The names of the papers chosen last in the paper picker, newest first.</summary>
		IEnumerable<string> RecentPapers { get; }

		void AddRecentPaper(string name);

		/// <summary>The data files imported last, newest first.</summary>
		IEnumerable<DataFileWrapper> RecentlyOpenedDataFiles { get; }

		void AddRecentlyOpenedDataFile(string path);

		/// <summary>The names of the two-roll printers set to print from both rolls.</summary>
		IList<string> BothRollPrinters { get; }

		/// <summary>The printer chosen over the design page, that printing uses.</summary>
		DYMO.LabelAPI.Interfaces.IPrinter CurrentPrinter { get; set; }

		/// <summary>The default print settings, set on the settings page.</summary>
		int NumCopies { get; set; }

		bool Mirror { get; set; }

		bool Collate { get; set; }

		DYMO.DCDesktop.Misc.EDesktopPrintQuality PrintQuality { get; set; }

		bool ShowRulers { get; set; }

		bool ShowGuides { get; set; }

		bool LayoutLocked { get; set; }

		/// <summary>The screen resolution labels are shown at, in pixels per inch.</summary>
		float ScreenDPI { get; set; }

		/// <summary>Whether the user lets usage data be collected.</summary>
		bool AnalyticsEnabled { get; set; }

		/// <summary>The names of the help tips the user closed for good.</summary>
		IEnumerable<string> HiddenHelpTips { get; }

		void HideHelpTip(string name);

		/// <summary>Puts back the defaults of every setting.</summary>
		void RestoreFactorySettings();
	}

	/// <summary>
	/// Dialogs and message boxes over the main window: a view model is shown through ShowDialogWindowEvent in the
	/// dialog its [Storyboard] names, and the task ends when that dialog is closed.
	/// </summary>
	public interface IDesktopUserInteractionService
	{
		Task<bool> ShowDialogWindow(BaseViewModel viewModel);

		Task<bool> ShowDialogWindow(BaseViewModel viewModel, DYMOSize suggestedSize);

		Task<bool> ShowDialogWindow(BaseViewModel viewModel, DYMOPoint startingLocation);

		/// <summary>Closes the dialog shown last; its ShowDialogWindow task ends with dialogResult.</summary>
		void CloseActiveWindow(bool dialogResult = false);

		Task<DYMOMessageBoxResult> ShowOKBox(string title, string message, string okText);

		Task<DYMOMessageBoxResult> ShowOKCancelBox(string title, string message, string okText, string cancelText);

		Task<DYMOMessageBoxResult> ShowYesNoCancelBox(string title, string message, string yesText, string noText, string cancelText);
	}
}
