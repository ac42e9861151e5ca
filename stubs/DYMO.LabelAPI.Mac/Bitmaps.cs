// Stands in for the Mac part of the maker's label engine: the engine's bitmaps as macOS images, and its Mac model wrappers' namespace.
using AppKit;
using SkiaSharp;

namespace DYMO.LabelAPI.PlatformSpecific.Mac
{
    public static class DYMOBitmapExtensions
    {
        /// <summary>The bitmap as an image (through PNG).</summary>
        public static NSImage ToNSImage(this DYMOBitmap bitmap)
        {
            using SKData png = bitmap.Bitmap.Encode(SKEncodedImageFormat.Png, 100);
            using var stream = png.AsStream();
            return NSImage.FromStream(stream);
        }
    }
}

namespace DYMO.Labels.Mac.ModelWrapper
{
    /// <summary>Marks the namespace of the engine's Mac model wrappers, which the code imports without calling anything in it.</summary>
    public static class Namespace { }
}
