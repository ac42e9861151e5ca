/*
 * Serves an NSComboBox from a typed collection. Items become displayable objects through the
 * converter's setter, and display strings become items again through its getter.
 */
using System;
using System.Collections.ObjectModel;
using AppKit;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using Foundation;

namespace DYMO.Application.Mac.MVVM.Binding
{
    public class MyComboBoxDataSource<T> : NSComboBoxDataSource
    {
        public MyComboBoxDataSource(IEnumerableCollection<T> collection, IValueConverter<T> converter)
        {
            Collection = collection;
            Converter = converter;
        }

        #region Properties

        IEnumerableCollection<T> Collection
        {
            get;
            set;
        }

        IValueConverter<T> Converter { get; set; }

        #endregion
        
        #region NSComboBoxDataSource Implementation

        public override nint IndexOfItem(NSComboBox comboBox, string value)
        {
            T item = Converter.PropertyGetConverter(value);
            // The collection must be a System.Collections.ObjectModel.Collection<T> for this cast
            // to succeed. A missing item gives -1, which the binding treats as no match.
            return ((Collection<T>)Collection).IndexOf(item);
        }

        public override nint ItemCount(NSComboBox comboBox)
        {
            return Collection.Count;
        }
        public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
        {
            var item = Collection[(int)index];
            // The converter must produce an NSObject, such as the NSString made by the string
            // converter.
            return (NSObject)Converter.PropertySetConverter(item);
        }

        #endregion
    }
}
