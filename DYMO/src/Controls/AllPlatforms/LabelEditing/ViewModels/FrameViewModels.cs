using DYMO.Controls.AllPlatforms.SnapLines;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.Controls.AllPlatforms.LabelEditing.ViewModels
{
    /// <summary>
    /// The frame around one object on the label being edited.
    /// </summary>
    public class LabelObjectFrameViewModel : BasePropertyNotify
    {
        public LabelObjectFrameViewModel(ILabelObject labelObject)
        {
            LabelObject = labelObject;
        }

        public ILabelObject LabelObject { get; }
    }

    /// <summary>
    /// The outline of the label being edited.
    /// </summary>
    public class LabelFrameViewModel : BasePropertyNotify
    {
        public LabelFrameViewModel(ILabel<ILayoutManager> label)
        {
            Label = label;
        }

        public ILabel<ILayoutManager> Label { get; }
    }

    /// <summary>
    /// What an alignment guide lines up: the moving frame's line, and whether it meets the label's edge.
    /// </summary>
    public class SnapLinePayload
    {
        public ESnapLine ResponderSnapLine { get; set; }

        public bool IsLabelEdge { get; set; }
    }

    /// <summary>
    /// An alignment guide shown while a frame is dragged, from Point1 to Point2 in inches.
    /// </summary>
    public class SnapLineViewModel
    {
        public DYMOPoint Point1 { get; set; }

        public DYMOPoint Point2 { get; set; }

        public SnapLinePayload Payload { get; set; }
    }
}
