/*
 * Layout behavior for a label that can grow along one axis chosen by orientation: landscape leaves
 * the right edge unclamped and portrait the bottom edge, while requests clamp the remaining edges
 * to the layout bounds. Each applied move or resize first asks the IGrowingDynamicLayoutManager to
 * grow the layout to contain the target rectangle. It then moves or resizes through
 * IDynamicLayoutManager and calls FitLabelToContent and OnRedrawLabelShape. The label's layout
 * manager must implement both interfaces or the casts throw InvalidCastException.
 */
using System;
using DYMO.Controls.AllPlatforms.LabelEditing.Interfaces;
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.Controls.AllPlatforms.LabelEditing.Behaviors
{
    public class GrowingDynamicLayoutBehavior : BaseLayoutBehavior, ILayoutBehavior
    {
        public GrowingDynamicLayoutBehavior(ILabel<ILayoutManager> label)
            : base(label)
        { }

        public bool SupportsSnapLines
        {
            get { return true; }
        }

        public void MoveOnLabel(ILabelObject labelObject, DYMOPoint newLocationInches, EnumerableCollection<LabelObjectFrameViewModel> LOFs = null)
        {
            // Pairs the new location with the object's current size so the layout can grow before
            // the move.
            DYMORect rectInches = new DYMORect(newLocationInches, labelObject.Layout.Size);
            this.ResizeParentForMove(labelObject, rectInches);

            ((IDynamicLayoutManager)this.CurrentLabel.LayoutManager).Move(labelObject, newLocationInches);
            this.FitLabelToContent();
            this.OnRedrawLabelShape();
        }

        /// <summary>
        /// Returns a shifted rectangle of unchanged size. Edge checks use the original proposed
        /// values, so the bottom (landscape) or right (portrait) shift runs after the top or left
        /// clamp and wins when the object is larger than the bounds.
        /// </summary>
        public DYMORect MoveRequest(DYMORect proposedLocation, LabelObjectFrameViewModel movingLOF, EnumerableCollection<LabelObjectFrameViewModel> LOFs)
        {
            if (this.CurrentLabel.LayoutBounds.Contains(proposedLocation))
            {
                return proposedLocation;
            }
            float proposedX = proposedLocation.Left;
            float proposedRight = proposedLocation.Right;
            float proposedY = proposedLocation.Top;
            float proposedBottom = proposedLocation.Bottom;

            DYMORect layoutBounds = this.CurrentLabel.LayoutBounds;
            ELabelOrientation orientation = this.CurrentLabel.Orientation;
            if (orientation == ELabelOrientation.Landscape)
            {
                if (proposedX < layoutBounds.Left)
                {
                    proposedX = layoutBounds.Left;
                }
                if (proposedY < layoutBounds.Top)
                {
                    proposedY = layoutBounds.Top;
                }
                if (proposedBottom > layoutBounds.Bottom)
                {
                    // E.g. bounds bottom 1.0, proposed top 0.8 and height 0.5: bottom 1.3
                    // overshoots, so Y becomes 0.5.
                    proposedY = layoutBounds.Bottom - proposedLocation.Size.Height;
                }
            }
            else
            {
                if (proposedX < layoutBounds.Left)
                {
                    proposedX = layoutBounds.Left;
                }
                if (proposedY < layoutBounds.Top)
                {
                    proposedY = layoutBounds.Top;
                }
                if (proposedRight > layoutBounds.Right)
                {
                    proposedX = layoutBounds.Right - proposedLocation.Size.Width;
                }
            }

            return new DYMORect(new DYMOPoint(proposedX, proposedY), proposedLocation.Size);
        }

        /// <summary>
        /// Grows for the final rectangle, then MoveOnLabel grows, moves, fits and redraws at the
        /// new location with the old size; only then is the size applied, and fit and redraw run
        /// again.
        /// </summary>
        public void ResizeOnLabel(ILabelObject labelObject, DYMORect newLocationInches)
        {
            this.ResizeParentForMove(labelObject, newLocationInches);

            this.MoveOnLabel(labelObject, newLocationInches.Location);

            ((IDynamicLayoutManager)this.CurrentLabel.LayoutManager).ReSize(labelObject, newLocationInches.Size);

            this.FitLabelToContent();
            this.OnRedrawLabelShape();
        }

        /// <summary>
        /// Returns the thumb offset to apply and, on the main path, also stores it in
        /// thumbData.OffsetInches. On the free axis only the start edge is corrected; on the
        /// clamped axis both edges are measured and the larger overshoot wins, with ties going to
        /// top or left.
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
            DYMOPoint proposedNewOffset;
            DYMORect proposedNewRect;
            ELabelOrientation orientation = this.CurrentLabel.Orientation;
            if (orientation == ELabelOrientation.Landscape)
            {
                if (layoutBounds.Left > proposedLocation.Left)
                {
                    proposedDeltaX = proposedLocation.Left - layoutBounds.Left;
                }

                float upDeltaY = 0;
                float downDeltaY = 0;
                if (layoutBounds.Top > proposedLocation.Top)
                {
                    upDeltaY = proposedLocation.Top - layoutBounds.Top;
                }
                if (layoutBounds.Bottom < proposedLocation.Bottom)
                {
                    downDeltaY = proposedLocation.Bottom - layoutBounds.Bottom;
                }

                proposedDeltaY = upDeltaY;
                if (Math.Abs(downDeltaY) > Math.Abs(upDeltaY))
                {
                    proposedDeltaY = downDeltaY;
                }
            }
            else
            {

                float rightDeltaX = 0;
                float leftDeltaX = 0;
                if (layoutBounds.Right < proposedLocation.Right)
                {
                    rightDeltaX = proposedLocation.Right - layoutBounds.Right;
                }

                if (layoutBounds.Left > proposedLocation.Left)
                {
                    leftDeltaX = proposedLocation.Left - layoutBounds.Left;
                }

                proposedDeltaX = leftDeltaX;
                if (Math.Abs(rightDeltaX) > Math.Abs(leftDeltaX))
                {
                    proposedDeltaX = rightDeltaX;
                }

                if (layoutBounds.Top > proposedLocation.Top)
                {
                    proposedDeltaY = proposedLocation.Top - layoutBounds.Top;
                }

                // When portrait overshoots on both sides, X becomes 0 and only Y is trimmed;
                // thumbData is left unchanged on this path.
                if (Math.Abs(rightDeltaX) > 0 && Math.Abs(leftDeltaX) > 0 )
                {
                    return new DYMOPoint(0, thumbData.OffsetInches.Y - proposedDeltaY);
                }
            }

            // E.g. portrait, bounds right 2.0, proposed right 2.4, offset X 0.6: rightDeltaX 0.4
            // beats leftDeltaX 0, so X becomes 0.2.
            proposedNewOffset = thumbData.OffsetInches - new DYMOPoint(proposedDeltaX, proposedDeltaY);
            // Written back before ApplyOffset so that the check rectangle reflects the trimmed
            // offset.
            thumbData.OffsetInches = proposedNewOffset;
            proposedNewRect = thumbData.ApplyOffset(proposedLocation, new DYMOSize());
            // If the trimmed rectangle still crosses the clamped axis, that axis's offset
            // component is set to 0.
            if (orientation == ELabelOrientation.Landscape)
            {
                if((layoutBounds.Top > proposedNewRect.Top || layoutBounds.Bottom < proposedNewRect.Bottom))
                {
                    proposedNewOffset = new DYMOPoint(proposedNewOffset.X, 0);
                }
            }
            else
            {
                if((layoutBounds.Left > proposedNewRect.Left || layoutBounds.Right < proposedNewRect.Right))
                {
                    proposedNewOffset = new DYMOPoint(0, proposedNewOffset.Y);
                }
            }

            return proposedNewOffset;
        }

        public override void FitLabelToContent()
        {
            // Calls GrowLayoutToContain with no target rectangle.
            this.ResizeParentForMove(null, null);
        }

        protected bool ResizeParentForMove(ILabelObject labelObject, DYMORect rectInches)
        {
            ((IGrowingDynamicLayoutManager)this.CurrentLabel.LayoutManager).GrowLayoutToContain(rectInches);

            // Always returns true.
            return true;
        }
    }
}
