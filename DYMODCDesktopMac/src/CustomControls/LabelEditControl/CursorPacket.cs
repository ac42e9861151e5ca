namespace DYMO.DCDesktop.Mac
{
	/// <summary>
	/// Payload of PushLECCursor and PopLECCursor: the cursor the label edit control shows.
	/// </summary>
	public class CursorPacket
	{
	}
}
