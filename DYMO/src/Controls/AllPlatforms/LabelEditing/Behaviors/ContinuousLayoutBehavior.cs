using DYMO.Controls.AllPlatforms.LabelEditing.Interfaces;
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.Controls.AllPlatforms.LabelEditing.Behaviors
{
    /// <summary>
    /// Behavior for continuous (tape) labels, whose layout manager places the objects one after another: frames
    /// are neither dragged nor resized, and no guides are shown.
    /// </summary>
    public class ContinuousLayoutBehavior : BaseLayoutBehavior, ILayoutBehavior
    {
        public ContinuousLayoutBehavior(ILabel<ILayoutManager> label)
            : base(label)
        { }

        public bool SupportsSnapLines
        {
            get { return false; }
        }

        public override bool CanObjectBeMoved(ILabelObject labelObject)
        {
            return false;
        }

        public override bool CanObjectBeResized(ILabelObject labelObject)
        {
            return false;
        }

        public DYMORect MoveRequest(DYMORect proposedLocation, LabelObjectFrameViewModel movingLOF, EnumerableCollection<LabelObjectFrameViewModel> LOFs)
        {
            return movingLOF.LabelObject.Layout.Rect;
        }

        public void MoveOnLabel(ILabelObject labelObject, DYMOPoint newLocationInches, EnumerableCollection<LabelObjectFrameViewModel> LOFs)
        {
        }

        public DYMOPoint ResizeRequest(DYMORect proposedLocation, ThumbData thumbData)
        {
            return new DYMOPoint();
        }

        public void ResizeOnLabel(ILabelObject labelObject, DYMORect newLocationInches)
        {
        }
    }
}
