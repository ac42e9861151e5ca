/*
 * Wraps any view controller in a new ModalWindow sized to that view. It runs the window as an
 * application-modal session and ends the session when dismissed. Loss of key status is passed on
 * only when the content is a PrinterStatusController.
 */
using System;
using AppKit;
using CoreFoundation;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers
{
    public class ModalWindowController : NSWindowController
	{
        public ModalWindowController(NSViewController viewController) : base(new ModalWindow())
        {
            Window.ContentViewController = viewController;
            // Sizes the window's content to the controller's current view bounds.
            Window.SetContentSize(viewController.View.Bounds.Size);
            Window.DidResignKey += DidWindowResignKey;
        }

        public void Show()
        {
            // Dispatching asynchronously lets Show return at once. RunModalForWindow blocks the
            // main queue work item until StopModal is called.
            DispatchQueue.MainQueue.DispatchAsync(() =>
            {
                Window.MakeKeyAndOrderFront(null);
                NSApplication.SharedApplication.RunModalForWindow(Window);
            });
        }

        public void Dismiss()
        {
            // StopModal is called only when this window is the one running the modal session.
            // Otherwise Dismiss just closes the window.
            if (NSApplication.SharedApplication.ModalWindow == Window)
            {
                NSApplication.SharedApplication.StopModal();
            }

            Window.Close();
        }

        void DidWindowResignKey(object sender, EventArgs e)
        {
            if (Window.ContentViewController is PrinterStatusController vc)
                vc.ModalWindowResignedKey();
        }
    }
}
