/*
 * Treats an NSMenuItem as a toggle: each activation flips its check state and then raises
 * OnValueChanged with the item as sender.
 */
using System;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding;

namespace DYMO.Application.Mac.MVVM.Binding.ControlChangeNotifications
{
    public class MenuItemStateNotification : IPropertyChangedNotification
    {
        protected NSMenuItem MenuItem { get; set; }

        public MenuItemStateNotification(NSMenuItem item)
        {
            MenuItem = item;
            MenuItem.Activated += MenuItemActivated;
        }

        void MenuItemActivated(object sender, EventArgs e)
        {
            // Any state other than On becomes On: Off goes to On, On goes to Off and Mixed goes to
            // On. The state changes before listeners run, so they read the new value.
            MenuItem.State = MenuItem.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
            OnValueChanged?.Invoke(MenuItem, EventArgs.Empty);
        }

        public event EventHandler OnValueChanged;

        #region IDisposable impl

        public void Dispose()
        {
            if (MenuItem != null)
            {
                MenuItem.Activated -= MenuItemActivated;
                MenuItem = null;
            }
        }

        #endregion
    }
}
