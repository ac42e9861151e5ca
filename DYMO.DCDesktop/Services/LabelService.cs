using System;
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Services
{
	[DYMOServiceExport(typeof(ILabelService))]
	public class LabelService : ILabelService
	{
		ILabel<ILayoutManager> _currentLabel;
		IList<ILabelObject> _selectedObjects = new List<ILabelObject>();

		public ILabel<ILayoutManager> CurrentLabel
		{
			get { return _currentLabel; }
			set
			{
				if (_currentLabel == value)
					return;
				_currentLabel = value;
				CurrentLabelChanged?.Invoke(this, EventArgs.Empty);
				SelectedObjects = new List<ILabelObject>();
			}
		}

		public string CurrentLabelPath { get; set; }

		public event EventHandler CurrentLabelChanged;

		public IList<ILabelObject> SelectedObjects
		{
			get { return _selectedObjects; }
			set
			{
				_selectedObjects = value ?? new List<ILabelObject>();
				SelectionChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler SelectionChanged;
	}
}
