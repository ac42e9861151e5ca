using System;
using System.Collections.Generic;
using CoreGraphics;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac.CustomControls.AddressBook;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	/// <summary>
	/// The label editor's data mapping: while data is imported, a data mapping icon by the top right corner of each
	/// object that can take data; below it, by each address object, the icon that adds its address to a list of the
	/// address book. The objects redraw when the label shows another row.
	/// </summary>
	public partial class LabelEditControl
	{
		const float MappingIconSize = 16;
		readonly List<DataMappingImageView> _mappingViews = new List<DataMappingImageView>();

		static IDataService DataService => ServiceLocator.Instance.CreateTypeFromInterface<IDataService>();

		void ShowDataMapping()
		{
			foreach (DataMappingImageView view in _mappingViews)
				view.RemoveFromSuperview();
			_mappingViews.Clear();
			if (_label == null)
				return;
			bool imported = DataService.CurrentDataTable?.Columns.Count > 0;
			foreach (ILabelObject labelObject in _objectViews.Keys)
			{
				if (imported && DataService.CanMap(labelObject))
					_mappingViews.Add(new DataMappingImageView(labelObject));
				if (labelObject is IAddressObject)
					_mappingViews.Add(new AddressListMappingImageView(labelObject));
			}
			foreach (DataMappingImageView view in _mappingViews)
				AddSubview(view);
			PlaceMappingIcons();
		}

		void PlaceMappingIcons()
		{
			foreach (DataMappingImageView view in _mappingViews)
			{
				CGRect r = _objectViews[view.LabelObject].Frame;
				nfloat top = view is AddressListMappingImageView ? r.Top + MappingIconSize + 2 : r.Top;
				view.Frame = new CGRect(r.Right + 2, top, MappingIconSize, MappingIconSize);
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
