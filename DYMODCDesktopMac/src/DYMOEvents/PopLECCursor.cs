/*
 * Event type for the DYMO event service carrying a CursorPacket payload; it adds no members.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.DCDesktop.Mac.DYMOEvents
{
    public class PopLECCursor : DYMOEvent<CursorPacket>
    {

    }
}
