/*
 * Marshals actions onto the AppKit main thread for code that depends on IThreadHelper.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System;
using DYMO.CrossPlatform.Common.Shared.Helpers;
using Foundation;

namespace DYMO.Application.Mac.Helpers
{
    [DYMOExport(typeof(IThreadHelper), true, Override=true)]
    public class MacThreadHelper : BaseThreadHelper
    {
        public override void InvokeOnMainThread(Action action)
        {
            // A throwaway NSObject is created only to reach NSObject.InvokeOnMainThread.
            var main = new NSObject();
            main.InvokeOnMainThread(action);
        }
    }
}
