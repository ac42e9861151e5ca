/*
 * Picks the change-notification adapter that fits an AppKit control, so binding code can subscribe
 * to OnValueChanged without knowing the control type.
 */
using System;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using Foundation;

namespace DYMO.Application.Mac.MVVM.Binding.ControlChangeNotifications
{
    public static class ControlChangedNotificationFactory
    {
        public static IPropertyChangedNotification CreateControlPropertyChanged(NSObject control)
        {
            IPropertyChangedNotification retVal = null;

            // An object that already implements the interface is returned as it is. This check
            // comes first, so it wins over the type tests below.
            var tmp = control as IPropertyChangedNotification;

            if (tmp != null)
            {
                retVal = tmp;
            }
            else if (control is NSComboBox)
            {
                retVal = new ComboBoxChangedNotification((NSComboBox)control);
            }
            else if (control is NSSlider)
            {
                retVal = new SliderChangedNotification((NSSlider)control);
            }
            else if (control is NSMenuItem)
            {
                retVal = new MenuItemStateNotification((NSMenuItem)control);
            }
            else if (control is NSButton)
            {
                // A button is accepted only when its cell does not dim its image when disabled and
                // ShowsStateBy equals 1. Such a button becomes a CheckBoxChangedNotification; any
                // other button throws.
                if (!((NSButton)control).Cell.ImageDimsWhenDisabled)
                {
                    if (((NSButton)control).Cell.ShowsStateBy == 1)
                    {
                        retVal = new CheckBoxChangedNotification((NSButton)control);
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
            else
            {
                throw new NotSupportedException();
            }
            // Each branch either assigns a non-null adapter or throws, so null is never returned.
            return retVal;
        }
    }
}
