/*
 * Base for control adapters: it stores a typed control, lets a subclass install a change delegate,
 * and raises OnValueChanged with the control as sender through DelegateFoundChange.
 */
using System;
using AppKit;


namespace DYMO.Application.Mac.MVVM.Binding
{
    public abstract class ControlChangeNotificationsBaseClass<T> where T: NSControl
    {
		public ControlChangeNotificationsBaseClass(T control) {
            Control = control;
            // The abstract SetDelegate is called from the base constructor, so the override runs
            // before the subclass constructor body. Its return value is discarded here.
            SetDelegate();
        }

        protected abstract Delegate SetDelegate();
   
        public event EventHandler OnValueChanged;

        protected void DelegateFoundChange() {
            OnValueChanged?.Invoke(Control, EventArgs.Empty);
		}

        protected T Control
        {
            get;
            set;
        }

		protected Delegate Delegate
		{
			get;
			set;
		}

		#region IDisposable Implementation

		public void Dispose()
		{
			Delegate = null;
		}

		#endregion
	}
}
