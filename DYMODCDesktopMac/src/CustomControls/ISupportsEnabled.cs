/*
 * Contract for controls whose enabled state can be read and set.
 */
namespace DYMO.DCDesktop.Mac.CustomControls
{
    public interface ISupportsEnabled
    {
        bool Enabled { get; set; }
    }
}
