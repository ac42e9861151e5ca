/*
 * Adapts an NSButton's Activated event to the command interface, raising each click as
 * OnCommandInitiated and forwarding Enabled to the button.
 */
using System;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding;

namespace DYMO.Application.Mac.MVVM.Binding
{
    public class ButtonClickedNotification : ICommandInitiatedWithEnabling
    {
        protected NSButton Control { get; set; }

        public ButtonClickedNotification(NSButton control)
        {
            Control = control;
            Control.Activated += CheckedChanged;
        }

        protected void CheckedChanged(object sender, EventArgs e)
        {
            // The button is always the sender, even when another control fired; subclasses that
            // hook extra buttons here rely on this.
            OnCommandInitiated?.Invoke(Control, EventArgs.Empty);
        }

        public event EventHandler OnCommandInitiated;

        #region IDisposable Impl

        /// <summary>
        /// A repeat call does nothing because Control is nulled, but Enabled reads Control and must
        /// not be used afterwards.
        /// </summary>
        public virtual void Dispose()
        {
            if (Control != null)
            {
                Control.Activated -= CheckedChanged;
                Control = null;
            }
        }

        #endregion
        
        #region ICommandInitiatedWithEnabling Impl
        public bool Enabled
        {
            get { return Control.Enabled; }
            set { Control.Enabled = value; }
        }

        #endregion
        
    }
}
