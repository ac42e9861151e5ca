/*
 * Contract for views that can be told to show or hide a popup.
 */
namespace DYMO.DCDesktop.Mac.CustomControls
{
    public interface IViewSupportsChevron
    {
        bool PopupVisible { set; }
    }
}
