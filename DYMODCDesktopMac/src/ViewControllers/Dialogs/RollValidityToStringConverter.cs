/*
 * Turns a bound ERollValidity value into its display name through DisplayAttributeHelper for the
 * roll info label, and the reverse conversion just returns an empty string.
 */
using System;
using AppKit;

using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
    class RollValidityToStringConverter : IValueConverter<string>
    {
        public Func<object, string> PropertyGetConverter
        {
            get
            {
                return p =>
                {
                    // Unboxing throws if the bound value is null or not an ERollValidity.
                    var value = ((ERollValidity)p);
                    return DisplayAttributeHelper.GetDisplayName(value);
                };
            }
        }

        public Func<string, object> PropertySetConverter
        {
            get
            {
                return p => string.Empty;
            }
        }
    }
}
