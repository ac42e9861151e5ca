using System;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.Controls.AllPlatforms.LabelEditing.Behaviors
{
    /// <summary>
    /// What every layout behavior shares: the label, the redraw events, and a move kept inside the printable area.
    /// </summary>
    public abstract class BaseLayoutBehavior
    {
        protected BaseLayoutBehavior(ILabel<ILayoutManager> label)
        {
            CurrentLabel = label;
        }

        public ILabel<ILayoutManager> CurrentLabel { get; }

        public event EventHandler<RecreateEventArgs> RecreateMe;

        public event EventHandler<RedrawEventArgs> RedrawMe;

        public event EventHandler RedrawLabelShape;

        public virtual void Initialize()
        {
        }

        public virtual void FitLabelToContent()
        {
        }

        public virtual bool CanObjectBeResized(ILabelObject labelObject)
        {
            return true;
        }

        public virtual bool CanObjectBeMoved(ILabelObject labelObject)
        {
            return true;
        }

        protected void OnRedrawLabelShape()
        {
            RedrawLabelShape?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The proposed rectangle shifted back inside the printable area; one larger than the area keeps its
        /// left or top edge on the area's.
        /// </summary>
        protected DYMORect PrintableAreaRestrictedMoveRequest(DYMORect proposedLocation)
        {
            DYMORect bounds = CurrentLabel.LayoutBounds;
            float x = Math.Max(bounds.Left, Math.Min(proposedLocation.Left, bounds.Right - proposedLocation.Size.Width));
            float y = Math.Max(bounds.Top, Math.Min(proposedLocation.Top, bounds.Bottom - proposedLocation.Size.Height));
            return new DYMORect(new DYMOPoint(x, y), proposedLocation.Size);
        }
    }
}
