/*
 * Opens the object-selection dialog next to the main window; after the dialog task completes, it
 * publishes the names of the objects marked selected through SelectLabelObjectsEvent.
 */
using System;
using System.Linq;
using System.Windows.Input;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.ViewModels
{
	public class LabelMenuViewModel : BaseViewModelWithServices
    {
        DelegateCommand _selectCommand;
		public ICommand SelectCommand
		{
			get { return _selectCommand ?? (_selectCommand = new DelegateCommand(OnSelect)); }
		}

        async void OnSelect()
        {
            var vm = new SelectObjectsViewModel();
			var wind = NSApplication.SharedApplication.MainWindow; 
			// Example: a main window frame at origin (100, 200) with height 600 gives a dialog
			// point of (356, 335).
			nfloat x = wind.Frame.Left + 256;
			nfloat y = wind.Frame.Top + wind.Frame.Height / 2 - 165;
            await UserInteractionService.ShowDialogWindow
            (
                vm,
                new DYMOPoint((float)x, (float)y)
            );

            EventService.GetEvent<SelectLabelObjectsEvent>().Publish
            (
                from p in vm.ObjectsOnLabel where p.IsSelected select p.LabelObject.Name
            );

        }

	}
}
