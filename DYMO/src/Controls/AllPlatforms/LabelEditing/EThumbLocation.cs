/*
 * Eight thumb positions: four corners and the centers of the four edges.
 */
namespace DYMO.Controls.AllPlatforms.LabelEditing
{
	public enum EThumbLocation
	{	
		TopLeft,
		TopCenter,
		TopRight,
		BottomLeft,
		BottomCenter,
		BottomRight,
		LeftCenter,
		RightCenter
	}
}
