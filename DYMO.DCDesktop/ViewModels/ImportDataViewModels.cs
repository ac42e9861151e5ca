using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.Application.AllPlatforms.Controls;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Models;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// The import page: recent data files, a file to browse for, Google or Outlook contacts. A chosen data file's
	/// rows are picked in the data selection dialog, which imports them into the data service.
	/// </summary>
	public class ImportDataViewModel : PageViewModel
	{
		const string DataFileFilter = "Data files (*.csv;*.txt)|*.csv;*.txt";

		ICommand _importCommand;

		public ImportDataViewModel()
		{
			Items = new List<MasterItem>
			{
				new MasterItem(ImportDataLoc.RecentFiles, DesktopPreferenceService.RecentlyOpenedDataFiles),
				new MasterItem(ImportDataLoc.Browse, null) { Command = new DelegateCommand(Browse) },
				new MasterItem(ImportDataLoc.GoogleContacts, null) { Command = new DelegateCommand<object>(ImportContacts), CommandParameter = EContactProvider.Google },
				new MasterItem(ImportDataLoc.OutlookContacts, null) { Command = new DelegateCommand<object>(ImportContacts), CommandParameter = EContactProvider.Outlook }
			};
		}

		public IList<MasterItem> Items { get; }

		public MasterItem SelectedMasterItem { get; set; }

		public DataFileWrapper SelectedDataWrapper { get; set; }

		public ICommand ImportCommand => _importCommand ?? (_importCommand = new DelegateCommand(Import));

		async void Browse()
		{
			var path = await ServiceLocator.Instance.CreateTypeFromInterface<IUserInteractionHelper>().BrowseForOpenFile(".csv", DataFileFilter);
			if (!string.IsNullOrEmpty(path))
				await ImportFile(path);
		}

		/// <summary>Signs in to the service through its contacts helper and shows its contacts for choosing, one row per
		/// contact (name, e-mail, phone, address); the page is done when the chosen ones were imported. A sign-in that
		/// gives no token imports nothing.</summary>
		async void ImportContacts(object provider)
		{
			try
			{
				var helper = ServiceLocator.Instance.CreateMany<IContactsHelper>().Select(h => h.Value).FirstOrDefault(h => h.ContactProvider == (EContactProvider)provider);
				var token = helper == null ? null : await helper.GetAccessToken();
				if (string.IsNullOrEmpty(token))
					return;
				var lines = new List<List<string>> { new List<string> { ContactSelectionLoc.Name, ContactSelectionLoc.Email, ContactSelectionLoc.Phone, ContactSelectionLoc.FullAddress } };
				foreach (var contact in await helper.GetContacts(token))
					lines.Add(new List<string> { contact.FullName ?? "", ContactSelectionViewModel.First(contact.EMails), ContactSelectionViewModel.First(contact.Phones), ContactSelectionViewModel.First(contact.MailingAddresses) });
				if (await UserInteractionService.ShowDialogWindow(new DataSelectionViewModel(SelectedMasterItem.Name, lines)))
					Done();
			}
			catch (Exception e)
			{
				DYMOLog.Error(e);
			}
		}

		async void Import()
		{
			if (SelectedDataWrapper != null)
				await ImportFile(SelectedDataWrapper.Item);
		}

		/// <summary>Shows the file's rows for choosing; the page is done when the chosen rows were imported, and the
		/// file is the newest of the recent data files. A file that can't be read is reported.</summary>
		async Task ImportFile(string path)
		{
			List<List<string>> lines;
			try
			{
				lines = DataSelectionViewModel.ReadCsv(File.ReadAllText(path));
			}
			catch (IOException)
			{
				lines = new List<List<string>>();
			}
			if (lines.Count == 0)
			{
				await UserInteractionService.ShowOKBox(DialogLoc.InvalidFileHeader, string.Format(DialogLoc.InvalidFileText, path), DialogLoc.OK);
				return;
			}
			if (await UserInteractionService.ShowDialogWindow(new DataSelectionViewModel(Path.GetFileNameWithoutExtension(path), lines)))
			{
				DesktopPreferenceService.AddRecentlyOpenedDataFile(path);
				Done();
			}
		}
	}

	/// <summary>
	/// The rows of a data file to import: the file's table, with or without its first row as the column names, and
	/// the chosen rows, which Import puts into the data service.
	/// </summary>
	[Storyboard("DataSelection", "DataSelection")]
	public class DataSelectionViewModel : BaseViewModelWithServices
	{
		readonly List<List<string>> _lines;
		bool _useFirstRowAsHeaders = true;
		DataTable _dataTable;
		ICommand _importCommand, _cancelCommand;

		public DataSelectionViewModel(string tableName, List<List<string>> lines)
		{
			_lines = lines;
			TableNames = new List<string> { tableName };
			SelectedTable = tableName;
			_dataTable = MakeTable();
		}

		public IList<string> TableNames { get; }

		public string SelectedTable { get; set; }

		public bool UseFirstRowAsHeaders
		{
			get { return _useFirstRowAsHeaders; }
			set
			{
				_useFirstRowAsHeaders = value;
				OnPropertyChanged();
				DataTable = MakeTable();
			}
		}

		public DataTable DataTable
		{
			get { return _dataTable; }
			private set { _dataTable = value; OnPropertyChanged(); }
		}

		/// <summary>The indexes of the chosen rows of DataTable.</summary>
		public IList<int> SelectedIndices { get; set; }

		/// <summary>Runs while rows are chosen.</summary>
		public ICommand ImportCommand => _importCommand ?? (_importCommand = new DelegateCommand(Import, () => SelectedIndices?.Count > 0));

		public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow(false)));

		void Import()
		{
			var table = new DataTable();
			table.Columns.AddRange(DataTable.Columns);
			table.Rows.AddRange((SelectedIndices ?? new List<int>()).Where(i => i >= 0 && i < DataTable.Rows.Count).OrderBy(i => i).Select(i => DataTable.Rows[i]));
			ServiceLocator.Instance.CreateTypeFromInterface<IDataService>().CurrentDataTable = table;
			UserInteractionService.CloseActiveWindow(true);
		}

		/// <summary>The columns are the first row's values, or "Column 1", "Column 2" ... without headers; a row's
		/// missing values stay null.</summary>
		DataTable MakeTable()
		{
			var table = new DataTable();
			var width = _lines.Max(l => l.Count);
			for (int i = 0; i < width; i++)
			{
				var name = _useFirstRowAsHeaders && i < _lines[0].Count && _lines[0][i].Length > 0 ? _lines[0][i] : "Column " + (i + 1);
				table.Columns.Add(table.Columns.Contains(name) ? name + " " + (i + 1) : name);
			}
			foreach (var line in _lines.Skip(_useFirstRowAsHeaders ? 1 : 0))
			{
				var row = new DataRow();
				for (int i = 0; i < line.Count; i++)
					row[table.Columns[i]] = line[i];
				table.Rows.Add(row);
			}
			return table;
		}

		/// <summary>The lines of comma separated text (tab separated where the first line has tabs and no comma):
		/// fields may be quoted, a quote doubled inside quotes, and quoted fields may hold separators and line breaks;
		/// blank lines are skipped.</summary>
		public static List<List<string>> ReadCsv(string text)
		{
			var firstLine = text.Split('\n')[0];
			var separator = firstLine.Contains('\t') && !firstLine.Contains(',') ? '\t' : ',';
			var lines = new List<List<string>>();
			var line = new List<string>();
			var field = new StringBuilder();
			bool quoted = false, fieldStarted = false;
			for (int i = 0; i <= text.Length; i++)
			{
				var c = i < text.Length ? text[i] : '\n';
				if (quoted)
				{
					if (c != '"' || i == text.Length)
						field.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"')
						field.Append(text[++i]);
					else
						quoted = false;
				}
				else if (c == '"' && field.Length == 0)
					quoted = fieldStarted = true;
				else if (c == separator)
				{
					line.Add(field.ToString());
					field.Clear();
					fieldStarted = true;
				}
				else if (c == '\n')
				{
					if (fieldStarted || field.Length > 0)
					{
						line.Add(field.ToString());
						lines.Add(line);
					}
					line = new List<string>();
					field.Clear();
					fieldStarted = false;
				}
				else if (c != '\r')
				{
					field.Append(c);
					fieldStarted = true;
				}
			}
			return lines;
		}
	}

	/// <summary>
	/// The page that shows the imported data: the data service's table, followed as it changes.
	/// </summary>
	public class ViewDataViewModel : PageViewModel
	{
		DataTable _dataTable;

		public ViewDataViewModel()
		{
			EventService.GetEvent<DataTableChangedEvent>().Subscribe(table => DataTable = table);
		}

		public DataTable DataTable
		{
			get { return _dataTable; }
			set { _dataTable = value; OnPropertyChanged(); }
		}

		public ICommand CloseCommand => CancelCommand;
	}
}
