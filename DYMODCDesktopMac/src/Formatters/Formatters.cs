using System;
using Foundation;

namespace DYMO.DCDesktop.Mac.Formatters
{
    /// <summary>
    /// Lets a field take only whole numbers within its bounds (any int without bounds); it may be emptied.
    /// </summary>
    public class IntegerOnlyFormatter : NSNumberFormatter
    {
        private readonly int _minValue;
        private readonly int _maxValue;

        public IntegerOnlyFormatter() : this(int.MinValue, int.MaxValue)
        {
        }

        public IntegerOnlyFormatter(int minValue, int maxValue)
        {
            _minValue = minValue;
            _maxValue = maxValue;
        }

        public override bool IsPartialStringValid(string partialString, out string newString, out NSString error)
        {
            newString = null;
            error = null;
            if (String.IsNullOrEmpty(partialString))
            {
                return true;
            }
            return int.TryParse(partialString, out int number) && _minValue <= number && number <= _maxValue;
        }
    }

    /// <summary>
    /// Lets a field take only numbers within the bounds given when it is made; it may be emptied.
    /// </summary>
    public class FloatOnlyFormatter : NSNumberFormatter
    {
        private readonly float _minValue;
        private readonly float _maxValue;

        public FloatOnlyFormatter(float minValue, float maxValue)
        {
            _minValue = minValue;
            _maxValue = maxValue;
        }

        public override bool IsPartialStringValid(string partialString, out string newString, out NSString error)
        {
            newString = null;
            error = null;
            if (String.IsNullOrEmpty(partialString))
            {
                return true;
            }
            return float.TryParse(partialString, out float number) && _minValue <= number && number <= _maxValue;
        }
    }

    /// <summary>
    /// Lets a field take text up to a number of characters.
    /// </summary>
    public class MaxLengthFormatter : NSFormatter
    {
        private readonly int _maxLength;

        public MaxLengthFormatter(int maxLength)
        {
            _maxLength = maxLength;
        }

        public override bool IsPartialStringValid(string partialString, out string newString, out NSString error)
        {
            newString = null;
            error = null;
            return (partialString ?? "").Length <= _maxLength;
        }
    }
}
