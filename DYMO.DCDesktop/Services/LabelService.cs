using System;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Services
{
	[DYMOServiceExport(typeof(ILabelService))]
	public class LabelService : ILabelService
	{
		ILabel<ILayoutManager> _currentLabel;

		public ILabel<ILayoutManager> CurrentLabel
		{
			get { return _currentLabel; }
			set
			{
				if (_currentLabel == value)
					return;
				_currentLabel = value;
				CurrentLabelChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public string CurrentLabelPath { get; set; }

		public event EventHandler CurrentLabelChanged;
	}
}
