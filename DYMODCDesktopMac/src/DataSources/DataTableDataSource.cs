/*
 * Reports a DataTable's row count to an NSTableView, giving zero rows when the table is null.
 */
using AppKit;
using DYMO.LabelAPI;
using Foundation;
using System;

namespace DYMO.DCDesktop.Mac.DataSources
{
    public class DataTableDataSource : NSTableViewDataSource
    {
        private DataTable _dataTable;

        public DataTableDataSource(DataTable dataTable) : base()
        {
            _dataTable = dataTable;
        }


        /// <summary>
        /// Export binds this method to the Objective-C selector the table view calls to ask for its
        /// row count.
        /// </summary>
        [Export("numberOfRowsInTableView:")]
        public override nint GetRowCount(NSTableView tableView)
        {
            return _dataTable == null ? 0 : _dataTable.Rows.Count;
        }

    }
}
