/*
 * Event carrying a bool payload; the type adds no members of its own.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.DCDesktop.Mac.DYMOEvents
{
    public class ResetLastMousePosition : DYMOEvent<bool>
    {
    }
}
