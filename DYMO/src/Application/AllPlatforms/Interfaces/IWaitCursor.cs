/*
 * Pairs a call that shows a wait cursor with one that hides it.
 */
namespace DYMO.Application.AllPlatforms.Interfaces
{
    public interface IWaitCursor
    {
        void ShowWaitCursor();
        void HiedeWaitCursor();
    }
}
