/*
 * Window controller that loads the "MainView" interface and exposes itself through a static
 * accessor, so other code can reach the current main window.
 */
using System;
using AppKit;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers
{
    [Register("MainWindowController")]
    public class MainWindowController : NSWindowController
    {
      /// <summary>
      /// Every constructor overwrites this field through Initialize, so it refers to the most
      /// recently created instance.
      /// </summary>
      static MainWindowController _sharedInstance;  

        public MainWindowController(nint handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MainWindowController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public MainWindowController() : base("MainView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
           _sharedInstance = this;
        }

        /// <summary>
        /// Returns null until an instance has been constructed.
        /// </summary>
        public static MainWindowController SharedInstance()
        {
            return _sharedInstance;
        }

        public NSWindow CurrentWindow
        {
            get
            {
                return this.Window;
            }
        }
    }
}
