/*
 * Shows the current label position as text and lets the user step between labels with previous and
 * next buttons. The text field and both buttons are bound to the view model, while a data table
 * change event subscribed at construction re-checks whether the next command can run and enables
 * or disables the next button to match. The handler reads ViewModel and the next button, so both
 * must be in place whenever that event is published.
 */
using System;
using AppKit;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Services.Events;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers
{
    [Register("LabelCounterViewController")]
    public class LabelCounterViewController : DYMO.Application.Mac.ViewControllers.BaseVMViewController<DYMO.DCDesktop.ViewModels.LabelCounterViewModel>
    {
        #region computed properties
        [Outlet]
        NSTextField _counterLabelTextField { get; set; }

        [Outlet]
        NSButton _nextLabelButton { get; set; }

        [Outlet]
        NSButton _prevLabelButton { get; set; }
        #endregion

        #region Constructors

        public LabelCounterViewController (IntPtr handle) : base (handle)
		{
            Initialize();
		}

		[Export("initWithCoder:")]
		public LabelCounterViewController (NSCoder coder) : base (coder)
		{
            Initialize();
		}

        public LabelCounterViewController () : base ("LabelCounterView", NSBundle.MainBundle)
        {
            Initialize ();
        }

        void Initialize ()
        {
            // Subscribed in every constructor path rather than when the view appears, so the
            // handler receives every data table change for the controller's whole lifetime.
            EventService.GetEvent<DataTableChangedEvent>().Subscribe(OnDataTableChanged);
        }

        #endregion
        protected override void InitializeBindings()
        {
            // One-way, so the text field only displays LabelCountString and nothing typed into it
            // flows back to the view model.
            Bindings.Add( Binding<string>.Create().FromSource(ViewModel).Member(vm => vm.LabelCountString)
                            .ToDestination().Member(_counterLabelTextField,m => m.StringValue).OneWay().Bind() );

            // Each button press runs the matching view model command; the binding objects are kept
            // in Bindings alongside the text binding.
            Bindings.Add( CommandBinding.Create().WhenButtonPressed(_prevLabelButton)
                                                                .Execute(ViewModel.PrevLabelCommand).Bind() );

            Bindings.Add( CommandBinding.Create().WhenButtonPressed(_nextLabelButton)
                                                                .Execute(ViewModel.NextLabelCommand).Bind() );
        }

        protected override void SetControlProperties()
        {
           _counterLabelTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
        }

        #region Implementation

        private void OnDataTableChanged(DataTable obj)
        {
            // The DataTable argument is ignored; the state comes from CanExecute with a null
            // parameter, and only the next button is updated here, never the previous button.
            _nextLabelButton.Enabled = (ViewModel.NextLabelCommand.CanExecute(null));
        }

        #endregion

        /// <summary>
        /// Disposes each connected outlet and sets it to null, so a repeated call skips outlets
        /// that were already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_prevLabelButton != null)
            {
                _prevLabelButton.Dispose();
                _prevLabelButton = null;
            }

            if (_nextLabelButton != null)
            {
                _nextLabelButton.Dispose();
                _nextLabelButton = null;
            }

            if (_counterLabelTextField != null)
            {
                _counterLabelTextField.Dispose();
                _counterLabelTextField = null;
            }
        }
    }
}
