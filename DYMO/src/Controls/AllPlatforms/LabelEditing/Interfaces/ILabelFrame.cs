/*
 * Disposable label frame that can be told to refresh itself.
 */
using System;
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;

namespace DYMO.Controls.AllPlatforms.LabelEditing.Interfaces
{
	public interface ILabelFrame : IDisposable
    {
		void Refresh();

	}
}
