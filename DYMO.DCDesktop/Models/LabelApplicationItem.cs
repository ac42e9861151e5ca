using System.Collections;
using DYMO.Application.AllPlatforms.Controls;

namespace DYMO.DCDesktop.Models
{
	/// <summary>
	/// A label application (address, shipping, ...) of the new label page, with its templates as Items.
	/// </summary>
	public class LabelApplicationItem : MasterItem
	{
		public LabelApplicationItem(string name, IEnumerable templates) : base(name, templates)
		{
		}
	}
}
