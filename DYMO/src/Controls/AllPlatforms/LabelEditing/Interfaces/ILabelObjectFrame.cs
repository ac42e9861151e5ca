/*
 * Disposable frame around one label object, working in inches: it moves by a delta but resizes to
 * an absolute rectangle, toggles handles and data-mapping display, and has switchable move and
 * resize support.
 */
using System;
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;
using DYMO.LabelAPI;

namespace DYMO.Controls.AllPlatforms.LabelEditing.Interfaces
{
	public interface ILabelObjectFrame : IDisposable
	{
		void Move(DYMOPoint deltaInches);
		void Resize(DYMORect rectInches);
		DYMORect FrameLocationInches { get; }
		void Refresh();

		void SetHandlesVisibility(bool showHandles);
		void SetDataMappingVisibility(bool showDataMapping);

		ThumbData FindThumb(EThumbLocation thumbLoc);

		bool SupportsResize { get; set; }
		bool SupportsMove { get; set; }
	}
}
