/*
 * Two events that add no members to DYMOEvent: one carries a bool payload, the other an Action
 * delegate.
 */
using System;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.Application.AllPlatforms.Events
{
    public class StartWithAddMenuEvent : DYMOEvent<bool>
    {
    }

    public class StartWithTextEditEvent : DYMOEvent<Action>
    {
    }
}
