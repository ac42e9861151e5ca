using AppKit;
using DYMO.Application.AllPlatforms.Enums;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.DCDesktop.Mac.DYMOEvents
{
    /// <summary>
    /// What a help bubble shows: the tip, the view it points at and where it sits beside that view.
    /// </summary>
    public class MacHelpBubbleInfo
    {
        public MacHelpBubbleInfo(HelpTipBundle bundle, NSView associatedView, EBubblePlacement bubblePlacement)
        {
            Bundle = bundle;
            AssociatedView = associatedView;
            BubblePlacement = bubblePlacement;
        }

        public HelpTipBundle Bundle { get; }

        public NSView AssociatedView { get; }

        public EBubblePlacement BubblePlacement { get; }
    }

    /// <summary>
    /// Asks the main view to show a help bubble.
    /// </summary>
    public class MacHelpBubbleEvent : DYMOEvent<MacHelpBubbleInfo>
    {
    }

    /// <summary>
    /// Published by a help bubble when it closes; the payload is the bubble.
    /// </summary>
    public class MacHelpBubbleClosedEvent : DYMOEvent<object>
    {
    }

    /// <summary>
    /// Published when a click lands outside the help bubble; the payload is the view clicked.
    /// </summary>
    public class MacHelpBubbleClickAwayEvent : DYMOEvent<object>
    {
    }
}
