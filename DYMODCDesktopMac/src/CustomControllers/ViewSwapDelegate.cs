/*
 * Pairs view-model getters with view controllers so a bound property can switch views. The
 * controller list serves ViewSwapController through IViewSwapLoader. As a value converter,
 * GetVMForVC turns a controller into the current value of its paired getter, and GetVCForVM finds
 * the controller whose getter currently yields a given view model. Lookups are linear scans over
 * the pairs. An unmatched non-null input throws ArgumentException.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using AppKit;
using DYMO.DCDesktop.Mac.ViewControllers;

using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.PropertyGetterSetters;
using System.Reflection;


namespace DYMO.DCDesktop.Mac.CustomControllers
{
	public class ViewSwapDelegate : IViewSwapDelegate, IValueConverter<BasePropertyNotify>, IViewSwapLoader
	{
		protected Dictionary<IPropertyGetterSetter<BasePropertyNotify>, NSViewController> _dictionary = null;
		private string _innerPropertyName;

		private void AddPair(IPropertyGetterSetter<BasePropertyNotify> vmGetter, NSViewController controller)
		{
			// Dictionary.Add throws if an equal getter key is already present.
			Dictionary.Add(vmGetter, controller);
		}
		public void AddPair(BasePropertyNotify vm, string propName, NSViewController controller)
		{
			// The getter reads the property named propName from vm by reflection whenever its
			// Value is asked for.
			var vmGetter = new ReflectionProperty<BasePropertyNotify>(vm, propName);
			AddPair(vmGetter, controller);
		}

		public void AddPair<U>(IList<BasePropertyNotify> coll, NSViewController controller) where U : BasePropertyNotify
		{
			// Pairs the controller with a CollectionTypeProperty getter over the collection, keyed
			// by the type U.
			var vmGetter = new CollectionTypeProperty<BasePropertyNotify, U>(coll);
			AddPair(vmGetter, controller);
		}

		protected Dictionary<IPropertyGetterSetter<BasePropertyNotify>, NSViewController> Dictionary
		{
			get
			{
				if (_dictionary == null)
				{
					_dictionary = new Dictionary<IPropertyGetterSetter<BasePropertyNotify>, NSViewController>();
				}

				return _dictionary;
			}
		}

		private BasePropertyNotify GetVMForVC(object vc)
		{
			// A non-controller argument makes the cast throw. A null argument returns null.
			var controller = (NSViewController)vc;

			if (controller == null)
			{
				return null;
			}

			// A Dictionary enumerates Keys and Values in matching order, so index i links a
			// controller to its getter.
			for (int i = 0; i < Dictionary.Count; i++)
			{
				var vcPair = Dictionary.Values.ElementAt(i);
				if (controller == vcPair)
				{
					var vmGetter = Dictionary.Keys.ElementAt(i);

					var vm = vmGetter.Value;

					return vm;
				}
			}

			throw new ArgumentException();
		}

		private object GetVCForVM(BasePropertyNotify vm)
		{
			if (vm == null)
			{
				return null;
			}

			for (int i = 0; i < Dictionary.Count; i++)
			{
				var vmPair = Dictionary.Keys.ElementAt(i);
				if (vmPair.Value == vm)
				{
					var vc = Dictionary.Values.ElementAt(i);
					return vc;
				}
				else if (!string.IsNullOrEmpty(InnerPropertyName))
				{
					//need to go deeper for the match...hack for lets get started.
					var innerPropVM = GetPropertyValue(vm, InnerPropertyName);
					var vmInList = Dictionary.Keys.ElementAt(i).Value;
					if (innerPropVM == vmInList)
					{
						var vc = Dictionary.Values.ElementAt(i);
						return vc;
					}
				}
			}

			throw new ArgumentException();
		}
		
		public Func<object, BasePropertyNotify> PropertyGetConverter
		{
			get
			{
				return GetVMForVC;
			}
			set
			{
				// Only the getters are used; assigning a converter is refused.
				throw new NotImplementedException("this property setter should not be called"); 
			}
		}

		public Func<BasePropertyNotify, object> PropertySetConverter
		{
			get
			{
				return GetVCForVM;
			}
			set
			{
				throw new NotImplementedException("this property setter should not be called");
			}
		}

		public NSViewController ObjectValueForItem(nint index)
		{
			// The index follows the dictionary's enumeration order, which matches the order
			// ViewSwapController loads controllers in.
			return Dictionary.Values.ElementAt((int)index);
		}

		public nint ItemCount
		{ 
			get
			{
				return Dictionary.Values.Count;
			}
		}

		public string InnerPropertyName 
		{
			get { return _innerPropertyName; }
			set { _innerPropertyName = value; }
		}

		private object GetPropertyValue(object obj, string name)
		{
			// Walks a dotted path: "Item.Model" reads Item, then Model on that result. A null link
			// or an unknown property name returns null.
			foreach (var part in name.Split('.'))
			{
				if (obj == null) { return null; }

				Type type = obj.GetType();
				PropertyInfo info = type.GetProperty(part);
				if (info == null) { return null; }

				obj = info.GetValue(obj, null);
			}
			return obj;
		}
	}
}
