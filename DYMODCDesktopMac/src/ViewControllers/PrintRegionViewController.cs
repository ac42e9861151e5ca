/*
 * Hosts a PrintRegionViewModel in a view loaded from the PrintRegionView nib. Every constructor
 * runs Initialize, and both Initialize and InitializeBindings are empty.
 */
using System;

using AppKit;
using CoreGraphics;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers
{
    using System;

    using AppKit;
    using Foundation;

    using DYMO.Application.Mac.ViewControllers;
    using DYMO.DCDesktop.ViewModels;

    [Register("PrintRegionViewController")]
    public class PrintRegionViewController : BaseVMViewController<PrintRegionViewModel>
    {
        public PrintRegionViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public PrintRegionViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public PrintRegionViewController() : base("PrintRegionView", NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// Declares no bindings, so nothing in this view is wired to the view model here.
        /// </summary>
        protected override void InitializeBindings()
        {
        }
    }
}
