using System;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.Converters
{
	/// <summary>
	/// Shows an imported data table in a table view: the table gets one column per data column (identified and
	/// titled by its name), after a "Radio" column where rows are chosen, and a data source of the table's rows.
	/// </summary>
	public class ImportDataTableToTableViewDataSourceConverter : IValueConverter<NSTableViewDataSource>
	{
		private readonly NSTableView _tableView;
		private readonly bool _radioColumn;

		public ImportDataTableToTableViewDataSourceConverter(NSTableView tableView, bool radioColumn = false)
		{
			_tableView = tableView;
			_radioColumn = radioColumn;
		}

		public Func<object, NSTableViewDataSource> PropertyGetConverter => value =>
		{
			var dataTable = value as DataTable;
			foreach (var column in _tableView.TableColumns())
			{
				_tableView.RemoveColumn(column);
			}
			if (_radioColumn)
			{
				_tableView.AddColumn(new NSTableColumn("Radio"));
			}
			foreach (var name in dataTable?.Columns ?? new System.Collections.Generic.List<string>())
			{
				_tableView.AddColumn(new NSTableColumn(name) { Title = name });
			}
			return new DataTableDataSource(dataTable);
		};

		/// <summary>
		/// One-way: nothing is written back.
		/// </summary>
		public Func<NSTableViewDataSource, object> PropertySetConverter => p => null;
	}
}
