using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Interfaces
{
	/// <summary>
	/// The label being designed: the one the design page shows, and the file it came from or was saved to.
	/// </summary>
	public interface ILabelService
	{
		ILabel<ILayoutManager> CurrentLabel { get; set; }

		/// <summary>The file of the current label; null for a label never saved.</summary>
		string CurrentLabelPath { get; set; }

		/// <summary>Raised after CurrentLabel changes to another label.</summary>
		event EventHandler CurrentLabelChanged;

		/// <summary>The objects of the current label that are selected (never null).</summary>
		IList<ILabelObject> SelectedObjects { get; set; }

		/// <summary>Raised after SelectedObjects is set.</summary>
		event EventHandler SelectionChanged;
	}

	/// <summary>
	/// The imported data that the label's fields map to.
	/// </summary>
	public interface IDataService
	{
		/// <summary>Null while no data is imported.</summary>
		DYMO.LabelAPI.DataTable CurrentDataTable { get; set; }

		/// <summary>The label (of those the data makes, one per row; 0-based) that the label counter shows.</summary>
		int CurrentLabelIndex { get; set; }

		/// <summary>Raised after the current label's fields took another row's values.</summary>
		event EventHandler CurrentRowChanged;

		/// <summary>Whether the object can take data: a text or address object, a barcode, a text QR code.</summary>
		bool CanMap(ILabelObject labelObject);

		/// <summary>The columns mapped into the object, in order.</summary>
		IList<string> MappedColumns(ILabelObject labelObject);

		/// <summary>Maps the column into the object, or removes its fields from it.</summary>
		void SetMapping(ILabelObject labelObject, string column, bool mapped);

		/// <summary>The label as it prints for the row at the index.</summary>
		ILabel<ILayoutManager> LabelForRow(ILabel<ILayoutManager> label, int index);
	}

	public enum ETransactionState
	{
		Open,
		Committed,
		RolledBack
	}

	/// <summary>
	/// A group of changes that undo takes back in one step.
	/// </summary>
	public interface ITransaction
	{
		ETransactionState State { get; }

		void Commit();

		void Rollback();
	}

	/// <summary>
	/// Undo and redo of the changes to the current label.
	/// </summary>
	public interface IUndoService
	{
		/// <summary>Starts recording the changes of the current label; with closeOthers, a transaction still open is
		/// committed first.</summary>
		ITransaction CreateTransaction(bool closeOthers);

		bool CanUndo { get; }

		bool CanRedo { get; }

		void Undo();

		void Redo();
	}

	/// <summary>
	/// The help tips: the one shown, the next and previous ones, and the ones the user asked not to see again.
	/// </summary>
	public interface IHelpService
	{
		DCDesktop.HelpTipToken CurrentHelpTipToken { get; set; }

		DCDesktop.HelpTipToken NextHelpTipToken { get; }

		DCDesktop.HelpTipToken PreviousHelpTipToken { get; }

		void DoNotShowAgain(DCDesktop.HelpTipToken token);

		/// <summary>Starts a page's tour of tips at the first one the user did not close for good.</summary>
		void ShowTips(IList<DCDesktop.HelpTipToken> tips);
	}

	/// <summary>
	/// The languages the platform offers.
	/// </summary>
	public interface ILanguageHelper
	{
		List<CultureInfo> GetLanguages();
	}

	public class DYMOPromptResult
	{
		public DYMOPromptResult(bool ok, string text)
		{
			Ok = ok;
			Text = text;
		}

		public bool Ok { get; }

		public string Text { get; }
	}

	/// <summary>
	/// The platform's file panels and prompts.
	/// </summary>
	public interface IUserInteractionHelper
	{
		/// <summary>The chosen file's path, or an empty string when the user cancels.</summary>
		Task<string> BrowseForOpenFile(string defaultExt, string filter);

		/// <summary>The chosen file's path, or an empty string when the user cancels.</summary>
		Task<string> BrowseForSaveFile(string defaultExt, string filter);

		Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);

		Task<DYMOPromptResult> PromptAsync(string message, string title, string okText, string cancelText, string placeholder);

		void ShowSuccess(string message);
	}
}
