namespace DYMO.DCDesktop.Mac
{
	/// <summary>
	/// A mark on a ruler; RulerChipsChanged carries the full list of them.
	/// </summary>
	public class RulerChip
	{
	}
}
