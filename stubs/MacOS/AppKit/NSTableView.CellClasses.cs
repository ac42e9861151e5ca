// Part of the macOS stand-in (AppKit's NSTableView): the cell view classes a scene's table names by identifier.
using System.Collections.Generic;

namespace AppKit
{
	public partial class NSTableView
	{
		/// <summary>The registered class of the cell views MakeView makes, by identifier (from the scene's tableCellView elements).</summary>
		internal Dictionary<string, string> CellClasses { get; } = new Dictionary<string, string> ();
	}
}
