using System;
using System.Collections.Generic;
using CoreGraphics;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	/// <summary>
	/// The label editor's data mapping: while data is imported, a data mapping icon by the top right corner of each
	/// object that can take data; the objects redraw when the label shows another row.
	/// </summary>
	public partial class LabelEditControl
	{
		const float MappingIconSize = 16;
		readonly Dictionary<ILabelObject, DataMappingImageView> _mappingViews = new Dictionary<ILabelObject, DataMappingImageView>();

		static IDataService DataService => ServiceLocator.Instance.CreateTypeFromInterface<IDataService>();

		void ShowDataMapping()
		{
			foreach (DataMappingImageView view in _mappingViews.Values)
				view.RemoveFromSuperview();
			_mappingViews.Clear();
			if (_label == null || !(DataService.CurrentDataTable?.Columns.Count > 0))
				return;
			foreach (ILabelObject labelObject in _objectViews.Keys)
			{
				if (!DataService.CanMap(labelObject))
					continue;
				var view = new DataMappingImageView(labelObject);
				_mappingViews[labelObject] = view;
				AddSubview(view);
			}
			PlaceMappingIcons();
		}

		void PlaceMappingIcons()
		{
			foreach (KeyValuePair<ILabelObject, DataMappingImageView> pair in _mappingViews)
			{
				CGRect r = _objectViews[pair.Key].Frame;
				pair.Value.Frame = new CGRect(r.Right + 2, r.Top, MappingIconSize, MappingIconSize);
			}
		}

		void OnCurrentRowChanged(object sender, EventArgs e)
		{
			ShowDataMapping();
			foreach (SkiaLabelObject view in _objectViews.Values)
				view.NeedsDisplay = true;
			if (_labelFrame != null)
				_labelFrame.NeedsDisplay = true;
		}
	}
}
