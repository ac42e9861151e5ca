/*
 * Turns clicks on a checkbox, or on any sibling button in its superview, into OnValueChanged by
 * listening to an inner ButtonFromGroupClickedNotification.
 */
using System;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding;

namespace DYMO.Application.Mac.MVVM.Binding
{
    public class CheckBoxChangedNotification : IPropertyChangedNotification
    {
        public CheckBoxChangedNotification(NSButton control)
        {
            Command = new ButtonFromGroupClickedNotification(control);
            Command.OnCommandInitiated += CheckedChanged;
        }

        ICommandInitiated Command { get; set; }
        
        private void CheckedChanged(object sender, EventArgs e)
        {
            OnValueChanged?.Invoke(Control, EventArgs.Empty);
        }

        protected NSButton Control { get; set; }

        public event EventHandler OnValueChanged;

        #region IDisposable Implementation

        public void Dispose()
        {
            // Only unhooks this handler from the inner command and clears Control; the inner
            // command itself is left as it is.
            Command.OnCommandInitiated -= CheckedChanged;
            Control = null;
        }

        #endregion
    }
}
