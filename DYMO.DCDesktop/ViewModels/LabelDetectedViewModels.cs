using System;
using System.Windows.Input;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// The dialog of a label detected in a printer: its preview, name, details and the printer's roll status.
	/// </summary>
	[Storyboard("LabelDetected", "LabelDetected")]
	public class LabelDetectedViewModel : BaseViewModelWithServices
	{
		public LabelDetectedViewModel(ILabelInfo<IPaperInfo> labelInfo, IPrinterCommunication printerCommunication)
		{
			LabelWrapper = new DetectedLabelWrapper(labelInfo);
			PrinterCommunication = printerCommunication;
		}

		public DetectedLabelWrapper LabelWrapper { get; }

		public IPrinterCommunication PrinterCommunication { get; }
	}

	/// <summary>The detected paper as the dialog shows it.</summary>
	public class DetectedLabelWrapper
	{
		readonly ILabelInfo<IPaperInfo> _labelInfo;

		public DetectedLabelWrapper(ILabelInfo<IPaperInfo> labelInfo)
		{
			_labelInfo = labelInfo;
		}

		/// <summary>An empty label of the paper, for its preview.</summary>
		public ILabel<ILayoutManager> Label => LabelDesignRegionViewModel.CreateLabel(_labelInfo);

		public string DisplayLongName => _labelInfo.LongName;

		public string DetailsLineForListDisplay => _labelInfo.SKU;
	}

	/// <summary>
	/// The dialog of a label the printer does not recognise, with a link to support.
	/// </summary>
	[Storyboard("UnknownLabelDetected", "UnknownLabelDetected")]
	public class UnknownLabelDetectedViewModel : BaseViewModelWithServices
	{
		/// <summary>The setting giving the address of the support page (the code names none, so nothing opens
		/// without it).</summary>
		public const string SupportUrlVariable = "DYMO_SUPPORT_URL";

		ICommand _openSupportCommand;

		public ICommand OpenSupportCommand => _openSupportCommand ?? (_openSupportCommand = new DelegateCommand(OpenSupport));

		void OpenSupport()
		{
			var url = Environment.GetEnvironmentVariable(SupportUrlVariable);
			if (!string.IsNullOrEmpty(url))
				ServiceLocator.Instance.CreateTypeFromInterface<IProcessHelper>().StartProcess(url);
		}
	}
}
