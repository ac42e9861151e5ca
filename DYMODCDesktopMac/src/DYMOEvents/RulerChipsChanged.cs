/*
 * Event type with no members of its own that carries a List<RulerChip> as its payload.
 */
using System.Collections.Generic;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.DCDesktop.Mac.DYMOEvents
{
    public class RulerChipsChanged : DYMOEvent<List<RulerChip>>
    {
    }
}
