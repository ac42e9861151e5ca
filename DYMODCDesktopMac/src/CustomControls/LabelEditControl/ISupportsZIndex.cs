/*
 * Contract for label edit items that report a stacking index.
 */
namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
    public interface ISupportsZIndex
    {
        int ZIndex { get; }
    }
}
