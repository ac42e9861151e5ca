using System;
using DYMO.LabelAPI;

namespace DYMO.Controls.AllPlatforms.LabelEditing
{
    /// <summary>
    /// One resize handle of a frame and the offset (in inches) it has been dragged by.
    /// </summary>
    public class ThumbData
    {
        public ThumbData(EThumbLocation location)
        {
            Location = location;
        }

        public EThumbLocation Location { get; }

        public DYMOPoint OffsetInches { get; set; }

        /// <summary>
        /// The rectangle resized by the offset as this handle moves its edges: a left or top handle moves that edge
        /// (and so the origin), a right or bottom handle the opposite one; the size stays at least minSize.
        /// </summary>
        public DYMORect ApplyOffset(DYMORect rect, DYMOSize minSize)
        {
            float left = rect.Left, top = rect.Top, right = rect.Right, bottom = rect.Bottom;
            switch (Location)
            {
                case EThumbLocation.TopLeft: left += OffsetInches.X; top += OffsetInches.Y; break;
                case EThumbLocation.TopCenter: top += OffsetInches.Y; break;
                case EThumbLocation.TopRight: right += OffsetInches.X; top += OffsetInches.Y; break;
                case EThumbLocation.BottomLeft: left += OffsetInches.X; bottom += OffsetInches.Y; break;
                case EThumbLocation.BottomCenter: bottom += OffsetInches.Y; break;
                case EThumbLocation.BottomRight: right += OffsetInches.X; bottom += OffsetInches.Y; break;
                case EThumbLocation.LeftCenter: left += OffsetInches.X; break;
                case EThumbLocation.RightCenter: right += OffsetInches.X; break;
            }
            return new DYMORect(left, top, Math.Max(right - left, minSize.Width), Math.Max(bottom - top, minSize.Height));
        }
    }

    /// <summary>
    /// Asks the host to rebuild an object's frame.
    /// </summary>
    public class RecreateEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Asks the host to repaint an object's frame.
    /// </summary>
    public class RedrawEventArgs : EventArgs
    {
    }
}
