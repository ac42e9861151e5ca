/*
 * Builds a converter for a source and target type pair from the Mac and shared conversion helpers.
 * The supported pairs are bool with NSCellStateValue in either direction, int with string, and
 * string with NSString.
 */
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using System;

namespace DYMO.Application.Mac.MVVM.Binding.Converters
{
    public static class ValueConverterFactory<T>
    {
        public static IValueConverter<T> CreateValueConverter(Type sourceType, Type targetType)
        {
            object retVal = null;
            if (sourceType == typeof(bool))
            {
                if (targetType == typeof(NSCellStateValue))
                {
                    // Method groups are assigned to delegate properties, so overload resolution
                    // picks the matching signature; here that is ConvertStateToBool(object) for
                    // the getter and ConvertBoolToState(bool) for the setter.
                    retVal = new ValueConverter<bool>() { PropertyGetConverter = MacCustomConverters.ConvertStateToBool, PropertySetConverter = MacCustomConverters.ConvertBoolToState };
                }
            }
            else if (sourceType == typeof(NSCellStateValue))
            {
                if (targetType == typeof(bool))
                {
                    retVal = new ValueConverter<NSCellStateValue>() { PropertyGetConverter = MacCustomConverters.ConvertBoolToState, PropertySetConverter = MacCustomConverters.ConvertStateToBool };
                }
            }
            else if (sourceType == typeof(int))
            {
                if (targetType == typeof(string))
                {
                    retVal = new ValueConverter<int>() { PropertyGetConverter = CustomConverters.ConvertFormattedStringToInt, PropertySetConverter = CustomConverters.ConvertIntToString };
                }
            }
            else if (sourceType == typeof(string))
            {
                if (targetType == typeof(Foundation.NSString))
                    retVal = new ValueConverter<string>() { PropertyGetConverter = MacCustomConverters.ConvertNSStringToString, PropertySetConverter = MacCustomConverters.ConvertStringToNSString };
            }

            // Any other pair throws NotImplementedException. A supported pair whose converter type
            // does not match T makes the as cast yield null instead; for example, T int with bool
            // and NSCellStateValue.
            if (retVal == null)
                throw new NotImplementedException();
            return retVal as IValueConverter<T>;
        }
    }
}
