/*
 * Binds an NSComboBox to a typed collection. The constructor puts the box in data-source mode
 * backed by MyComboBoxDataSource, and Value reads or writes the selection through that same data
 * source and converter.
 */
using System;
using AppKit;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM.Binding;

namespace DYMO.Application.Mac.MVVM.Binding
{
    public class ComboBoxDataSourceBinding<T> : IDisposable, IPropertyGetterSetter<T>
    {
        public ComboBoxDataSourceBinding(NSComboBox control, IEnumerableCollection<T> collection, IValueConverter<T> conv)
        {
            Collection = collection;
            Control = control;
            Converter = conv;

            Control.UsesDataSource = true;
            Control.DataSource = new MyComboBoxDataSource<T>(collection, conv);
        }

        #region Properties

        IEnumerableCollection<T> Collection { get; set; }

        NSComboBox Control { get; set; }

        #endregion
        
        #region IPropertyGetterSetter<T> Impl

        public T Value
        {
            get
            {
                // The selected row is fetched as the data source's object value and turned back
                // into T with the converter's getter, so the getter must accept whatever object
                // the data source produces.
                var value = Control.DataSource.ObjectValueForItem(Control, Control.SelectedIndex);
                return Converter.PropertyGetConverter(value);
            }
            set
            {
                string tmp = value.ToString();
                // Select the matching item so the selection index follows the displayed text.
                var index = Control.DataSource.IndexOfItem(Control, tmp);
                if (index >= 0)
                    Control.SelectItem(index);

                // The text is assigned even when no item matched, so a value outside the list
                // still shows in the box.
                Control.StringValue = tmp;
            }
        }

        public IValueConverter<T> Converter { get; protected set; }

        #endregion

        #region IDisposable Impl
        
        public void Dispose()
        {
            if (Control != null)
            {
                // Detaching the data source stops the box from calling back into the collection
                // after disposal.
                Control.DataSource = null;
                Control = null;
            }
        }
        #endregion
    }
}
