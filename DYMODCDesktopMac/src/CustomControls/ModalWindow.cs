using Foundation;
using System;
using AppKit;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    /// <summary>
    /// Window that can always become key, so it accepts keyboard input even when borderless.
    /// </summary>
    public class ModalWindow : NSWindow
    {
        public ModalWindow()
        {
            Initialize();
        }

        public ModalWindow(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ModalWindow(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {

        }

        #region properties
        public override bool CanBecomeKeyWindow => true;
        #endregion
    }
}
