/*
 * Adapts an NSMenuItem's Activated event to the command interface, raising each activation as
 * OnCommandInitiated with the item as sender. Enabled is forwarded to the item. Unlike
 * MenuItemStateNotification, this leaves the item's state untouched.
 */
using System;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding;

namespace DYMO.Application.Mac.MVVM.Binding
{
    public class MenuItemClickedNotification : ICommandInitiatedWithEnabling
    {
        protected NSMenuItem MenuItem { get; set; }

        public MenuItemClickedNotification(NSMenuItem item)
        {
            MenuItem = item;
            MenuItem.Activated += MenuItemActivated;
        }

        void MenuItemActivated(object sender, EventArgs e)
        {
            OnCommandInitiated?.Invoke(MenuItem, EventArgs.Empty);
        }

        public event EventHandler OnCommandInitiated;

        #region IDisposable impl

        /// <summary>
        /// Unhooks the event and clears the item, and a repeat call does nothing. Enabled must not
        /// be used afterwards because it reads MenuItem.
        /// </summary>
        public void Dispose()
        {
            if (MenuItem != null)
            {
                MenuItem.Activated -= MenuItemActivated;
                MenuItem = null;
            }
        }

        #endregion

        #region ICommandInitiatedWithEnabling Impl
        public bool Enabled
        {
            get { return MenuItem.Enabled; }
            set { MenuItem.Enabled = value; }
        }

        #endregion
    }
}
