/*
 * Event type with no members of its own that carries an AppKit NSEvent as its payload.
 */
using AppKit;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.DCDesktop.Mac.DYMOEvents
{
    public class WindowMouseEvent : DYMOEvent<NSEvent>
    {
    }
}
