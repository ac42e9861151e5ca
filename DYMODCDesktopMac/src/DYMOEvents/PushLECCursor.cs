/*
 * Same shape as PopLECCursor: an event carrying a CursorPacket, with no members of its own.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.DCDesktop.Mac.DYMOEvents
{
    public class PushLECCursor : DYMOEvent<CursorPacket>
    {

    }
}
