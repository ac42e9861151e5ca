/*
 * Keeps object edits inside the label's layout bounds and applies them through the label's
 * IDynamicLayoutManager, which the layout manager must implement or the casts throw
 * InvalidCastException. Move requests go to the base class's PrintableAreaRestrictedMoveRequest,
 * while resize requests shrink the dragged thumb's offset by however far the proposed rectangle
 * overshoots the bounds.
 */
using System;
using DYMO.Controls.AllPlatforms.LabelEditing.Interfaces;
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.Controls.AllPlatforms.LabelEditing.Behaviors
{
    public class DynamicLayoutBehavior : BaseLayoutBehavior, ILayoutBehavior
    {
        public DynamicLayoutBehavior(ILabel<ILayoutManager> label)
            : base(label)
        { }

        //calculates new position for LOFS
        public DYMORect MoveRequest(DYMORect proposedLocation, LabelObjectFrameViewModel movingLOF, EnumerableCollection<LabelObjectFrameViewModel> LOFs)
        {
            return this.PrintableAreaRestrictedMoveRequest(proposedLocation);
        }

        //changes actual obj.Layout.Location
        public void MoveOnLabel(ILabelObject labelObject, DYMOPoint locationInches, EnumerableCollection<LabelObjectFrameViewModel> LOFs = null)
        {
            ((IDynamicLayoutManager)this.CurrentLabel.LayoutManager).Move(labelObject, locationInches);
        }

        /// <summary>
        /// Returns the offset unchanged when the proposed rectangle fits. Otherwise only one side
        /// per axis is corrected, right before left and top before bottom; overshoot on the left or
        /// top gives a negative delta.
        /// </summary>
        public DYMOPoint ResizeRequest(DYMORect proposedLocation, ThumbData thumbData)
        {
            DYMORect layoutBounds = this.CurrentLabel.LayoutBounds;

            if (layoutBounds.Contains(proposedLocation))
            {
                return thumbData.OffsetInches;
            }
            float proposedDeltaX = 0;
            float proposedDeltaY = 0;
            if (layoutBounds.Right < proposedLocation.Right)
            {
                proposedDeltaX = proposedLocation.Right - layoutBounds.Right;
            }
            else if (layoutBounds.Left > proposedLocation.Left)
            {
                proposedDeltaX = proposedLocation.Left - layoutBounds.Left;
            }

            if (layoutBounds.Top > proposedLocation.Top)
            {
                proposedDeltaY = proposedLocation.Top - layoutBounds.Top;
            }
            else if (layoutBounds.Bottom < proposedLocation.Bottom)
            {
                proposedDeltaY = proposedLocation.Bottom - layoutBounds.Bottom;
            }

            // E.g. bounds right 2.0, proposed right 2.3, offset X 0.5: delta 0.3, so the new X is
            // 0.2.
            DYMOPoint proposedNewOffset = thumbData.OffsetInches - new DYMOPoint(proposedDeltaX, proposedDeltaY);

            //Do not allow flip of sides.
            float x = proposedNewOffset.X;
            float y = proposedNewOffset.Y;
            // A sign change means the trim went past the start point, so that component becomes 0.
            // With an original component of 0, float division yields NaN or infinity instead of
            // throwing, and only a negative result is zeroed.
            if (x / thumbData.OffsetInches.X < 0)
            {
                x = 0;
            }
            if (y / thumbData.OffsetInches.Y < 0)
            {
                y = 0;
            }
            return new DYMOPoint(x, y);
        }

        //changes actual obj.Layout
        public void ResizeOnLabel(ILabelObject labelObject, DYMORect rectInches)
        {
            // Moves to the rectangle's location first and then resizes, so both position and size
            // are applied.
            this.MoveOnLabel(labelObject, rectInches.Location);
            ((IDynamicLayoutManager)this.CurrentLabel.LayoutManager).ReSize(labelObject, rectInches.Size);
        }

        public bool SupportsSnapLines
        {
            get { return true; }
        }
    }
}
