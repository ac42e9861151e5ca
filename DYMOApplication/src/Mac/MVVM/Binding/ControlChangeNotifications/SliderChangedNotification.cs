/*
 * Reports slider movement by making itself the slider's target with the exported valueChanged:
 * action, then raising OnValueChanged with itself as sender.
 */
using System;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using Foundation;
using ObjCRuntime;

namespace DYMO.Application.Mac.MVVM.Binding.ControlChangeNotifications
{
    public class SliderChangedNotification : NSObject, IPropertyChangedNotification
    {
        public SliderChangedNotification(NSSlider control)
        {
            Control = control;
            // This replaces any target and action already on the slider. Cocoa does not retain
            // targets, so the owner must keep this object alive.
            Control.Target = this;
            Selector action = new Selector("valueChanged:");
            Control.Action = action;
        }

        public event EventHandler OnValueChanged;

        [Export("valueChanged:")]
        public void SliderValueChanged(NSNotification notification)
        {
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected NSSlider Control
        {
            get;
            set;
        }
    }
}
