/*
 * Declares a holder of snap line view models, which can be added or removed singly or all cleared.
 */
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;

namespace DYMO.Controls.AllPlatforms.LabelEditing.Interfaces
{
    public interface ISnapLineOwner
    {
        void AddSnapLine(SnapLineViewModel vm);

        void RemoveSnapLine(SnapLineViewModel vm);

        void ClearAllSnapLines();
    }
}
