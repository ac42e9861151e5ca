using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Services
{
	[DYMOServiceExport(typeof(IDataService))]
	public class DataService : IDataService
	{
		public DataTable CurrentDataTable { get; set; }
	}
}
