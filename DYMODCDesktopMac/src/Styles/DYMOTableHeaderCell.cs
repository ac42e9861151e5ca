using AppKit;

namespace DYMO.DCDesktop.Mac.Styles
{
	/// <summary>
	/// A table column header cell in the application's style.
	/// </summary>
	public class DYMOTableHeaderCell : NSTableHeaderCell
	{
		public DYMOTableHeaderCell(string title)
		{
			Title = title;
		}
	}
}
