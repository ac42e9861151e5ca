using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Services
{
	[DYMOServiceExport(typeof(IDataService))]
	public class DataService : IDataService
	{
		DataTable _currentDataTable;

		/// <summary>Setting it tells of the new data (DataTableChangedEvent), whose first label is then the current.</summary>
		public DataTable CurrentDataTable
		{
			get { return _currentDataTable; }
			set
			{
				_currentDataTable = value;
				CurrentLabelIndex = 0;
				ServiceLocator.Instance.CreateTypeFromInterface<IDYMOEventService>().GetEvent<DataTableChangedEvent>().Publish(value, this);
			}
		}

		public int CurrentLabelIndex { get; set; }
	}
}
