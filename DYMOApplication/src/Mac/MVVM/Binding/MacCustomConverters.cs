/*
 * Static conversions between bool, NSCellStateValue, string and NSString, used as building blocks
 * for value converters. Each public pair has a typed-in, object-out overload and an object-in,
 * typed-out overload over one private core. This lets a method group fit either delegate
 * direction.
 */
using AppKit;
using Foundation;

namespace DYMO.Application.Mac.MVVM.Binding
{
    public static class MacCustomConverters
    {
        private static NSCellStateValue ConvertBoolToStateInternal(bool input)
        {
            if (input)
                return NSCellStateValue.On;
            else
                return NSCellStateValue.Off;
        }

        public static object ConvertBoolToState(bool input)
        {
            return ConvertBoolToStateInternal(input);
        }

        /// <summary>
        /// The object overloads unbox directly, so anything that is not a boxed bool or
        /// NSCellStateValue throws InvalidCastException.
        /// </summary>
        public static NSCellStateValue ConvertBoolToState(object input)
        {
            return ConvertBoolToStateInternal((bool)input);
        }

        public static object ConvertBoolToStateInverse(bool input)
        {
            return ConvertBoolToStateInternal(!input);
        }

        public static NSCellStateValue ConvertBoolToStateInverse(object input)
        {
            return ConvertBoolToStateInternal(!(bool)input);
        }

        private static bool ConvertStateToBoolInternal(NSCellStateValue input)
        {
            // Mixed counts as false along with Off; only the other states give true.
            if (input == NSCellStateValue.Mixed || input == NSCellStateValue.Off)
                return false;
            else
                return true;
        }

        public static bool ConvertStateToBool(object input)
        {
            return ConvertStateToBoolInternal((NSCellStateValue)input);
        }

        public static object ConvertStateToBool(NSCellStateValue input)
        {
            return ConvertStateToBoolInternal(input);
        }

        public static string ConvertNSStringToString(object nsString)
        {
            return nsString.ToString();
        }

        public static object ConvertStringToNSString(string regularString)
        {
            // A new NSString is allocated on each call.
            return new NSString(regularString);
        }
    }
}
