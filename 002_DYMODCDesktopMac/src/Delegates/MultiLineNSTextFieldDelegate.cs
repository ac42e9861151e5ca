using System;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace DYMO.DCDesktop.Mac.Delegates
{
    /// <summary>
    /// Text field delegate that caps typed line breaks at a limit and raises TextChanged and
    /// TextEditingEnded for edits.
    /// </summary>
    public class MultiLineNSTextFieldDelegate : NSTextFieldDelegate
    {
        private int _limitOfLines;
        private int _currentLine;

        public event EventHandler TextChanged;
        public event EventHandler TextEditingEnded;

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
                    // A limit of zero or less means no cap; the parameterless constructor leaves
                    // it at zero.
                    if (_limitOfLines > 0 && _currentLine >= _limitOfLines)
                    {
                        // Returning false lets the field handle the newline itself rather than
                        // inserting one here.
                        result = false;
                        break;
                    }

                    textView.InsertText(new NSString(Environment.NewLine));
                    _currentLine++;

                    result = true;
                    break;

                case "deleteBackward:":
                    // The count drops back to one after any backspace, whether or not a line break
                    // was removed.
                    _currentLine = 1;
                    result = false;
                    break;
            }

            // Raised for every command selector, including ones that change no text.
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
