// Stands in for the maker's SDK over the label engine replacement: the new text for a label's first text object.
using System.Collections.Generic;

namespace DymoSDK.Implementations
{
    public class TextObjectData
    {
        public List<TextSpanData> TextSpans { get; set; }
    }

    public class TextSpanData
    {
        public string Text { get; set; }
    }
}
