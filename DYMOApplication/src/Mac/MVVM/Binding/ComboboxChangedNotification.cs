/*
 * Reports combo box selection changes by making itself the box's Objective-C delegate and raising
 * OnValueChanged from the exported comboBoxSelectionDidChange: callback.
 */
using System;
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using Foundation;

namespace DYMO.Application.Mac.MVVM.Binding
{
    public class ComboBoxChangedNotification : NSObject, IPropertyChangedNotification, INSComboBoxDelegate, INSTextFieldDelegate
    {
        public ComboBoxChangedNotification(NSComboBox control)
        {
            Control = control;
            // The delegate link is weak, so the box does not keep this object alive and the owner
            // must hold it. Any earlier delegate is replaced.
            Control.WeakDelegate = this;
        }

        [Export("comboBoxSelectionDidChange:")]
        public void SelectionChanged(NSNotification notification)
        {
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private NSComboBox Control { get; set; }

        public event EventHandler OnValueChanged;

        #region NonNs Impl

        protected override void Dispose(bool disposing)
        {
            // The control is an AppKit object, so its delegate is cleared on the main thread
            // before the base disposal runs.
            InvokeOnMainThread(() =>
            {
                if (Control != null && Control.WeakDelegate != null)
                    Control.WeakDelegate = null;
                if (Control != null)
                    Control = null;
            });
            base.Dispose(disposing);
        }

        #endregion
    }
}
