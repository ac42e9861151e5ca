/*
 * Disposable editing surface driven by view models: label bounds can be removed, added or
 * replaced, object frames added, removed or given a z-index, and it reports a zoom-to-fit delta.
 */
using System;
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI;

namespace DYMO.Controls.AllPlatforms.LabelEditing.Interfaces
{
	public interface ILabelEditControl: IDisposable
	{
		void RemoveLabelBounds();
		void AddLabelBounds(LabelFrameViewModel vm);
		void SetLabelBounds(LabelFrameViewModel vm);
		void RemoveLabelObject(LabelObjectFrameViewModel vm);
        void AddLabelObject(LabelObjectFrameViewModel vm);
		void Clear();
		double GetZoomToFitDelta();
		void UpdateZIndex(LabelObjectFrameViewModel vm, int zIndex);
	}
}
