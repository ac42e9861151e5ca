using AppKit;

namespace DYMO.Application.Mac.Styles
{
    /// <summary>
    /// The colours of the application's interface.
    /// </summary>
    public static class UIColors
    {
        public static NSColor UIMain { get; } = NSColor.FromCalibratedRgba(1f, 1f, 1f, 1f);
        public static NSColor UIDetailColor { get; } = NSColor.FromCalibratedRgba(0.95f, 0.95f, 0.96f, 1f);
        public static NSColor LECBackground { get; } = NSColor.FromCalibratedRgba(0.91f, 0.92f, 0.93f, 1f);
        public static NSColor TextColor { get; } = NSColor.FromCalibratedRgba(0.2f, 0.2f, 0.2f, 1f);
        public static NSColor BorderBrush { get; } = NSColor.FromCalibratedRgba(0.8f, 0.8f, 0.82f, 1f);
        public static NSColor Disabled { get; } = NSColor.FromCalibratedRgba(0.6f, 0.6f, 0.6f, 1f);
        public static NSColor Icon { get; } = NSColor.FromCalibratedRgba(0.45f, 0.45f, 0.47f, 1f);
        public static NSColor Transparent { get; } = NSColor.FromCalibratedRgba(0f, 0f, 0f, 0f);
        public static NSColor DYMOColor { get; } = NSColor.FromCalibratedRgba(0f, 0.4f, 0.8f, 1f);
        public static NSColor Ocean { get; } = NSColor.FromCalibratedRgba(0f, 0.47f, 0.84f, 1f);
        public static NSColor AddButtonBlue { get; } = NSColor.FromCalibratedRgba(0.16f, 0.5f, 0.89f, 1f);
        public static NSColor PrimaryButtonDepressed { get; } = NSColor.FromCalibratedRgba(0f, 0.3f, 0.62f, 1f);
        public static NSColor Green { get; } = NSColor.FromCalibratedRgba(0.2f, 0.66f, 0.33f, 1f);
        public static NSColor Warning { get; } = NSColor.FromCalibratedRgba(0.96f, 0.6f, 0.1f, 1f);
        public static NSColor LowLabels { get; } = NSColor.FromCalibratedRgba(0.96f, 0.6f, 0.1f, 1f);
        public static NSColor Invalid { get; } = NSColor.FromCalibratedRgba(0.85f, 0.2f, 0.2f, 1f);
    }
}
