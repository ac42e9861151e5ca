/*
 * Marker event deriving from DYMOEvent<object>; it adds no members, so only its type distinguishes
 * it.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.Application.AllPlatforms.Events
{
    public class ClearAuthTokensEvent : DYMOEvent<object>
    {
    }
}
