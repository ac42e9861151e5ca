/*
 * Abstract base for the QR data-entry view models: each subclass reports its QR code type and an
 * Initialize step, and all of them share a DataHolder property that raises a change notification
 * when set.
 */
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.ViewModels
{
	public abstract class BaseQRVM : BaseViewModel
	{
		public const string INVALID_DATA = "Invalid data";

		public abstract EQRCodeType QRCodeType { get; }
		public abstract void Initialize();

		IDataHolder _dataHolder;
		public IDataHolder DataHolder 
		{ 
			get { return _dataHolder; } 
			set { 
				_dataHolder = value;
				OnPropertyChanged("DataHolder");
			} 
		}
	}
}
