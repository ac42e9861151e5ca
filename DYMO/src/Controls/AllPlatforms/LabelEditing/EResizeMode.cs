/*
 * Chooses whether a resize changes only size or both size and position.
 */
namespace DYMO.Controls.AllPlatforms.LabelEditing
{
	public enum EResizeMode
	{
		SizeOnly,
		SizeAndPosition
	}
}
