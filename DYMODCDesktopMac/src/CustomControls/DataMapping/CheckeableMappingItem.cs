namespace DYMO.DCDesktop.Mac.CustomControls.DataMapping
{
	/// <summary>
	/// One entry of a data mapping list: what it stands for, the text it shows and whether it is checked.
	/// </summary>
	public class CheckeableMappingItem
	{
		public string ItemID { get; set; }

		public string ItemTextDisplay { get; set; }

		public bool IsSelected { get; set; }
	}
}
