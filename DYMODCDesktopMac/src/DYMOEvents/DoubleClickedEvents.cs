using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.DYMOEvents
{
    /// <summary>
    /// Published when a label of a collection is double-clicked; the payload is that label.
    /// </summary>
    public class LabelDoubleClickedEvent : DYMOEvent<ILabel<ILayoutManager>>
    {
    }

    /// <summary>
    /// Published when a favorite label is double-clicked; the payload is its wrapper.
    /// </summary>
    public class FavoriteLabelDoubleClickedEvent : DYMOEvent<FavoriteLabelWrapper>
    {
    }

    /// <summary>
    /// Published when a recent data file is double-clicked; the payload is its wrapper.
    /// </summary>
    public class RecentDataFileDoubleClickedEvent : DYMOEvent<DataFileWrapper>
    {
    }
}
