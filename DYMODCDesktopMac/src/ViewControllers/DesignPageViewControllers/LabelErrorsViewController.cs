/*
 * Shows how many errors the current label has, as a count followed by a localized word, beside a
 * circle whose border turns red when there are errors and green when there are none. The text
 * comes from a one-way binding on ErrorCount through a format converter. When the label-errors
 * event fires, the view model recounts its errors first and the border colour is then chosen from
 * the new count. The event subscription is made each time the view is about to appear.
 */
using System;
using AppKit;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Services.Events;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers
{
    [Register("LabelErrorsViewController")]
    public class LabelErrorsViewController : DYMO.Application.Mac.ViewControllers.BaseVMViewController<LabelErrorViewModel>
    {
        /// <summary>
        /// Composite format whose {0} placeholder takes the count, so a count of 3 becomes "3 "
        /// followed by the localized errors text.
        /// </summary>
        string errorsFormat = string.Concat("{0} ", Localization.ZoomBarLoc.Errors);

        #region computed properties

        [Outlet]
        NSBox _circleColorBox { get; set; }

        [Outlet]
        NSTextField _errorsLabel { get; set; }

        #endregion

        #region Constructors

        public LabelErrorsViewController (IntPtr handle) : base (handle)
		{
            Initialize();
		}

		[Export("initWithCoder:")]
		public LabelErrorsViewController (NSCoder coder) : base (coder)
		{
            Initialize();
		}

        public LabelErrorsViewController() : base("LabelErrorsView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
            
        }
        #endregion

        protected override void SetControlProperties()
        {
            _circleColorBox.WantsLayer = true;
            // The circle starts green, meaning no errors, until the first label-errors event
            // recolours it.
            _circleColorBox.BorderColor = NSColor.SystemGreenColor;
        }

        protected override void InitializeBindings()
        {
            // ErrorCount is numeric, as the comparison with zero shows; the converter turns it
            // into the formatted string, and OnMainThread delivers the update on the UI thread
            // even when the change arrives from another thread.
            Bindings.Add(Binding<string>.Create().FromSource(ViewModel).Member(m => m.ErrorCount)
                               .ToDestination().Member(_errorsLabel, m => m.StringValue)
                               .WithConverter((IValueConverter<string>) new IntToStringFormatConverter(errorsFormat))
                               .OneWay().OnMainThread().Bind()  );
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // Subscribed in ViewWillAppear, so the handler is registered only once the view has
            // started to show.
            EventService.GetEvent<LabelErrorsForMacChangedEvent>().Subscribe(OnLabelErrorChanged);
        }
        /// <summary>
        /// The bool payload is ignored; the event only signals that the errors must be recounted.
        /// </summary>
        public void OnLabelErrorChanged(bool obj)
        {
            // Must run before the colour check below so that ErrorCount reflects the current
            // objects rather than the previous count.
            ViewModel.UpdateLabelErrorsFromObjects();
            // A count of 0 gives a green border and any positive count, such as 2, gives red.
            _circleColorBox.BorderColor = ViewModel.ErrorCount > 0 ? NSColor.Red : NSColor.SystemGreenColor;
        }

        void ReleaseDesignerOutlets()
        {
            if (_errorsLabel != null)
            {
                _errorsLabel.Dispose();
                _errorsLabel = null;
            }

            if (_circleColorBox != null)
            {
                _circleColorBox.Dispose();
                _circleColorBox = null;
            }
        }
    }
}
