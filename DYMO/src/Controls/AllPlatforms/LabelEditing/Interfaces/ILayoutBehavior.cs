/*
 * Declares the layout rules for label object frames: move and resize requests take a proposed
 * frame-unit rectangle and return a rectangle or point, the on-label methods take inch values, and
 * three events let an implementation ask its host to recreate or redraw.
 */
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using System;

namespace DYMO.Controls.AllPlatforms.LabelEditing.Interfaces
{
    public interface ILayoutBehavior
    {
        void Initialize();

        /// <summary>
        /// Receives every frame along with the moving one, so the returned rectangle can take the
        /// other frames into account.
        /// </summary>
        DYMORect MoveRequest(DYMORect proposedLocation, LabelObjectFrameViewModel movingLOF, EnumerableCollection<LabelObjectFrameViewModel> LOFs);

        // N.B. newLocation is in Label units (inches), not frame units (pixels)!
        void MoveOnLabel(ILabelObject labelObject, DYMOPoint newLocationInches, EnumerableCollection<LabelObjectFrameViewModel> LOFs);

        DYMOPoint ResizeRequest(DYMORect proposedLocation, ThumbData thumbData);


        // N.B. newLocation is in Label units (inches), not frame units (pixels)!
        void ResizeOnLabel(ILabelObject labelObject, DYMORect newLocationInches);

        void FitLabelToContent();

        bool SupportsSnapLines { get; }

        bool CanObjectBeResized(ILabelObject labelObject);
        
        bool CanObjectBeMoved(ILabelObject labelObject);

        event EventHandler<RecreateEventArgs> RecreateMe;

        event EventHandler<RedrawEventArgs> RedrawMe;

        event EventHandler RedrawLabelShape;
    }
}
