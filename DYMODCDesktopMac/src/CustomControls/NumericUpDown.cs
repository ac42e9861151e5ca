/*
 * Provides a number-entry control: a text field between a minus DYMOButton and a plus DYMOButton.
 * It is generic over int, float or double, and the typed subclasses supply the stepping, parsing,
 * clamping and input formatter. Each constructor runs Initialize, which checks the type, lays out
 * the subviews from the frame at that moment, and then applies SetDefaults (step 1, minimum 0,
 * maximum the type's largest value). Button clicks call OnDecrement or OnIncrement, and each edit
 * of the field calls UpdateValueFromText. Both paths end in the Value setter, which writes the
 * text back and raises OnValueChanged only when the number actually changes.
 */
using System;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.DCDesktop.Mac.Formatters;
using DYMO.DCDesktop.Mac.Styles;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{    
    /// <summary>
    /// The struct constraint cannot restrict T to numbers, so ValidateGenericType performs that
    /// check when the control is constructed.
    /// </summary>
    public abstract class BaseNumericUpDown<T> : NSControl, IPropertyChangedNotification where T : struct
    {
        private DYMOButton _decrementButton;
        private DYMOButton _incrementButton;
        /// <summary>
        /// Protected so that a subclass can rewrite the shown text after clamping, as IntegerUpDown
        /// does.
        /// </summary>
        protected NSTextField _inputField;

        /// <summary>
        /// Starts at 0. Because the Value setter only writes text on a change, the field stays
        /// empty until Value first becomes non-zero.
        /// </summary>
        private T _value;
        private T _minValue;
        private T _maxValue;
        private T _increment;

        protected abstract void SetDefaults();
        protected abstract void OnDecrement();
        protected abstract void OnIncrement();
        protected abstract void UpdateValueFromText(string text);

        /// <summary>
        /// No clamping happens here; callers clamp before assigning. For example, typing 007 into
        /// an IntegerUpDown holding 0 sets Value to 7, and the field then reads 7.
        /// </summary>
        public T Value
        {
            get => _value;
            set
            {
                if (!(value.Equals(_value)))
                {
                    _value = value;
                    _inputField.StringValue = value.ToString();
                  OnValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// Changing a limit leaves the current Value unchanged. The new limit applies at the next
        /// step or typed entry, and to formatters that read the control's limits.
        /// </summary>
        public T MinValue
        {
            get => _minValue;
            set
            {
                if (!(value.Equals(_minValue)))
                {
                    _minValue = value;
                }
            }
        }
        public T MaxValue
        {
            get => _maxValue;
            set
            {
                if (!(value.Equals(_maxValue)))
                {
                    _maxValue = value;
                }
            }
        }
        public T Increment
        {
            get =>_increment;
            set
            {
                if (!(value.Equals(_increment)))
                {
                    _increment = value;
                }
            }
        }
        
        public event EventHandler OnValueChanged;

        /// <summary>
        /// Frame is set before Initialize because every subview frame is computed from it.
        /// </summary>
        public BaseNumericUpDown(CoreGraphics.CGRect frame) : base()
        {
            Frame = frame;
            Initialize();
        }

        public BaseNumericUpDown(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public BaseNumericUpDown(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// The order matters: the type check runs before anything is built, and SetDefaults runs
        /// after the subviews exist. SetDefaults sets only the limits and step, not Value.
        /// </summary>
        protected void Initialize()
        {
            ValidateGenericType();
            CreateSubviews();
            SetDefaults();
        }

        /// <summary>
        /// Read once, during CreateSubviews, which runs before SetDefaults. A null formatter leaves
        /// input unfiltered.
        /// </summary>
        protected virtual NSFormatter InputFormatter => null;

        private void CreateSubviews()
        {
            // Both buttons are squares as wide as the frame is high, with the field in between.
            // For example, a 120×24 frame puts the buttons at x=0 and x=96 and gives the field
            // x=24 with width 72.
            _decrementButton = new DYMOButton(new CoreGraphics.CGRect(0, 0, Frame.Height, Frame.Height))
            {
                Style = DYMOButton.EDYMOButtonStyle.Secondary,
                ButtonImage = NSImage.ImageNamed("subtract-14")
            };
            _decrementButton.Activated += (sender, args) => OnDecrement();
            AddSubview(_decrementButton);

            _inputField = new NSTextField
            {
                Cell = new VerticallyCenteredTextFieldCell()
                {
                    Editable = true
                },
            };
            _inputField.Cell.Formatter = InputFormatter;
            _inputField.Frame = new CoreGraphics.CGRect(Frame.Height, 0, Frame.Width - 2 * Frame.Height, Frame.Height);
            _inputField.SetStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
            _inputField.Alignment = AppKit.NSTextAlignment.Center;
            // Changed fires on each edit of the field, so the value follows the text as it is
            // typed.
            _inputField.Changed += (sender, args) => UpdateValueFromText(_inputField.StringValue);
            _inputField.FocusRingType = NSFocusRingType.None;
            AddSubview(_inputField);
            
            _incrementButton = new DYMOButton(new CoreGraphics.CGRect(Frame.Width - Frame.Height, 0, Frame.Height, Frame.Height))
            {
                Style = DYMOButton.EDYMOButtonStyle.Secondary,
                ButtonImage = NSImage.ImageNamed("add-14")
            };
            _incrementButton.Activated += (sender, args) => OnIncrement();
            AddSubview(_incrementButton);
        }

        /// <summary>
        /// Any other struct, such as long or decimal, throws ArgumentException before any subview
        /// is created.
        /// </summary>
        private void ValidateGenericType()
        {
            if (typeof(T) != typeof(int) && typeof(T) != typeof(float) && typeof(T) != typeof(double))
            {
                throw new ArgumentException("Generic type T must be a number");
            }
        }
    }

    [Register("IntegerUpDown")]
    public class IntegerUpDown : BaseNumericUpDown<int>
    {
        public IntegerUpDown(CoreGraphics.CGRect frame) : base(frame)
        {
        }

        public IntegerUpDown(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public IntegerUpDown(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// The formatter holds this control, so each keystroke is checked against the limits as
        /// they are at that moment.
        /// </summary>
        protected override NSFormatter InputFormatter => new IntegerOnlyFormatter(this);

        protected override void SetDefaults()
        {
            Increment = 1;
            MinValue = 0;
            MaxValue = int.MaxValue;
        }

        /// <summary>
        /// Clamps at the lower limit. For example, Value 0 with Increment 1 gives -1, which is
        /// stored as 0.
        /// </summary>
        protected override void OnDecrement()
        {
            var valueToSave = Value - Increment;
            Value = valueToSave <= MinValue ? MinValue : valueToSave;
        }

        protected override void OnIncrement()
        {
            var valueToSave = Value + Increment;

            Value = valueToSave >= MaxValue ? MaxValue : valueToSave;
        }

        /// <summary>
        /// Text that does not parse, such as an empty field or a lone minus sign, leaves Value
        /// unchanged. With limits 0 to 10, typing 15 stores 10.
        /// </summary>
        protected override void UpdateValueFromText(string text)
        {
            if (int.TryParse(text, out int newValue))
            {
                Value = Math.Min(Math.Max(newValue, MinValue), MaxValue);
                // A number outside the limits shows as the one held, also where that was the value already.
                if (Value != newValue)
                    _inputField.StringValue = Value.ToString();
            }
        }

        /// <summary>
        /// An empty string is accepted so the field can be cleared while editing. Any other partial
        /// text must parse as an int within the limits, so with limits 0 to 100 the text 150 is
        /// refused while 15 is kept.
        /// </summary>
        private class IntegerOnlyFormatter : NSNumberFormatter
        {
            private BaseNumericUpDown<int> _upDown;

            public IntegerOnlyFormatter(BaseNumericUpDown<int> upDown) : base() => _upDown = upDown;

            public override bool IsPartialStringValid(string partialString, out string newString, out NSString error)
            {
                // Returning false without a replacement string keeps the field's previous text.
                newString = null;
                error = null;

                if (String.IsNullOrEmpty(partialString))
                {
                    return true;
                }

                if (int.TryParse(partialString, out int number))
                {
                    return _upDown.MinValue <= number && number <= _upDown.MaxValue;
                }
                return false;
            }
        }        
    }

    /// <summary>
    /// Steps are clamped to the limits, but typed text is stored as parsed, with no clamp.
    /// </summary>
    [Register("FloatUpDown")]
    public class FloatUpDown : BaseNumericUpDown<float>
    {
        public FloatUpDown(CoreGraphics.CGRect frame) : base(frame)
        {
        }

        public FloatUpDown(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public FloatUpDown(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Unlike the int and double versions, this formatter receives copies of the limit values
        /// taken when it is created, not a reference to the control.
        /// </summary>
        protected override NSFormatter InputFormatter => new FloatOnlyFormatter(MinValue, MaxValue);

        protected override void SetDefaults()
        {
            Increment = 1.0f;
            MinValue = 0.0f;
            MaxValue = float.MaxValue;
        }

        /// <summary>
        /// For example, Value 0.5 with Increment 1 gives -0.5, which is stored as 0.
        /// </summary>
        protected override void OnDecrement()
        {
            var valueToSave = Value - Increment;
            Value = valueToSave <= MinValue ? MinValue : valueToSave;
        }

        protected override void OnIncrement()
        {
            var valueToSave = Value + Increment;

            Value = valueToSave >= MaxValue ? MaxValue : valueToSave;
        }

        /// <summary>
        /// Parses with the current culture. Text that fails to parse is ignored.
        /// </summary>
        protected override void UpdateValueFromText(string text)
        {
            if (float.TryParse(text, out float newValue))
            {
                Value = newValue;
            }
        }
    }

    [Register("DoubleUpDown")]
    public class DoubleUpDown : BaseNumericUpDown<double>
    {
        public DoubleUpDown(CoreGraphics.CGRect frame) : base(frame)
        {
        }

        public DoubleUpDown(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DoubleUpDown(NSCoder coder) : base(coder)
        {
        }

        protected override NSFormatter InputFormatter => new DoubleOnlyFormatter(this);

        protected override void SetDefaults()
        {
            Increment = 1.0;
            MinValue = 0.0;
            MaxValue = double.MaxValue;
        }

        protected override void OnDecrement()
        {
            var valueToSave = Value - Increment;
            Value = valueToSave <= MinValue ? MinValue : valueToSave;
        }

        protected override void OnIncrement()
        {
            var valueToSave = Value + Increment;

            Value = valueToSave >= MaxValue ? MaxValue : valueToSave;
        }

        /// <summary>
        /// Stores the parsed number without clamping. DoubleOnlyFormatter has already refused typed
        /// text outside the limits.
        /// </summary>
        protected override void UpdateValueFromText(string text)
        {
            if (double.TryParse(text, out double newValue))
            {
                Value = newValue;
            }
        }

        /// <summary>
        /// Follows the same rule as IntegerOnlyFormatter, but parses as double in the current
        /// culture: empty text passes, and any other text must parse and lie within the control's
        /// current limits.
        /// </summary>
        private class DoubleOnlyFormatter : NSNumberFormatter
        {
            private BaseNumericUpDown<double> _upDown;

            public DoubleOnlyFormatter(BaseNumericUpDown<double> upDown) : base() => _upDown = upDown;

            public override bool IsPartialStringValid(string partialString, out string newString, out NSString error)
            {
                newString = null;
                error = null;

                if (String.IsNullOrEmpty(partialString))
                {
                    return true;
                }

                var number = 0.0;
                if (double.TryParse(partialString, out number))
                {
                    return _upDown.MinValue <= number && number <= _upDown.MaxValue;
                }
                return false;
            }
        }
    }
}
