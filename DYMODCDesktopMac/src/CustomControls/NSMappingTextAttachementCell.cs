using AppKit;
using CoreGraphics;
using DYMO.CrossPlatform.Common;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    /// <summary>
    /// Text attachment cell for a data-mapped field that remembers which data column it stands for.
    /// </summary>
    public class NSMappingTextAttachementCell : NSTextAttachmentCell
    {
        public NSMappingTextAttachementCell(string aString, string columnName) : base(aString)
        {
            ColumnName = columnName;
        }

        public string ColumnName { get; }
    }

}
