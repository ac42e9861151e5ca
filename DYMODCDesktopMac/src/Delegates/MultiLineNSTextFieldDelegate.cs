/*
 * Caps how many lines a user can type into a text field by intercepting field-editor commands.
 * Return inserts a line break and increments a line counter until the limit is reached, and
 * Backspace lowers the counter by the line breaks it removes. Every intercepted command and every
 * text change raises TextChanged, and the end of editing raises TextEditingEnded, so owners can
 * react without subclassing the field.
 */
using System;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace DYMO.DCDesktop.Mac.Delegates
{
    public class MultiLineNSTextFieldDelegate : NSTextFieldDelegate
    {
        private int _limitOfLines;
        private int _currentLine;

        public event EventHandler TextChanged;
        public event EventHandler TextEditingEnded;

        /// <summary>
        /// Leaves the limit at 0, which the Return check treats as unlimited.
        /// </summary>
        public MultiLineNSTextFieldDelegate()
        {
        }

        public MultiLineNSTextFieldDelegate(int limitOfLines)
        {
            _limitOfLines = limitOfLines;
            _currentLine = 1;
        }

        [Export("control:textView:doCommandBySelector:")]
        public override bool DoCommandBySelector(NSControl control, NSTextView textView, Selector commandSelector)
        {
            var result = false;
            switch (commandSelector.Name)
            {
                case "insertNewline:":
                    // With a limit of 3, the counter goes 1, 2, 3 on two Returns; the third Return
                    // finds 3 >= 3 and returns false, so the field handles the command its default
                    // way.
                    if (_limitOfLines > 0 && _currentLine >= _limitOfLines)
                    {
                        result = false;
                        break;
                    }

                    textView.InsertText(new NSString(Environment.NewLine));
                    _currentLine++;

                    result = true;
                    break;

                case "deleteBackward:":
                    // The count drops by the number of line breaks the backspace removes.
                    var selected = textView.SelectedRange;
                    var text = textView.Value ?? string.Empty;
                    var start = (int)selected.Location;
                    var length = (int)selected.Length;
                    // An empty selection means the character before the caret is deleted; at the
                    // very start of the text, start becomes -1 and the range check skips counting.
                    if (length == 0)
                    {
                        start--;
                        length = 1;
                    }
                    if (start >= 0 && start + length <= text.Length)
                    {
                        for (var i = start; i < start + length; i++)
                        {
                            if (text[i] == '\n')
                            {
                                _currentLine--;
                            }
                        }
                        _currentLine = Math.Max(1, _currentLine);
                    }
                    // Returning false lets the text view perform the deletion itself once the
                    // counting is done.
                    result = false;
                    break;
            }

            TextChanged?.Invoke(this, null);

            return result;
        }

        [Export("controlTextDidChange:")]
        public override void Changed(NSNotification notification)
        {
            TextChanged?.Invoke(this, null);
        }

        [Export("controlTextDidEndEditing:")]
        public override void EditingEnded(NSNotification notification)
        {
            TextEditingEnded?.Invoke(this, null);
        }
    }
}
