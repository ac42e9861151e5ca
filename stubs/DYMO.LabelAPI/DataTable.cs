// Stands in for the label engine of the maker's SDK: imported data (columns and rows of strings) that label fields map to.
using System.Collections.Generic;
using DYMO.LabelAPI.Models;

namespace DYMO.LabelAPI.Models
{
    /// <summary>A row of imported data: its values by column name, null for a column the row lacks.</summary>
    public class DataRow : Dictionary<string, string>
    {
        public new string this[string columnName]
        {
            get => TryGetValue(columnName, out string value) ? value : null;
            set => base[columnName] = value;
        }
    }
}

namespace DYMO.LabelAPI
{
    public class DataTable
    {
        public List<string> Columns { get; } = new List<string>();
        /// <summary>The rows (DYMO.LabelAPI.Models.DataRow).</summary>
        public List<DataRow> Rows { get; } = new List<DataRow>();
        /// <summary>True when the data comes from the address book rather than a data file.</summary>
        public bool IsFromAddressBook { get; set; }
    }
}
