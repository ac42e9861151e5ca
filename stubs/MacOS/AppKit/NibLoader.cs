// Part of the macOS stand-in: what loading a nib or a storyboard scene does to its owner. Every [Outlet] property
// gets a new instance of its declared type, or of the class (customClass) that the scene's element names (views join
// the owner's view); where a storyboard scene names an outlet's element, that element's hidden flag, action
// connections, radio or check button cell, collection view layout class and table columns and cell view classes are
// applied, and its menu items go into its menu. AwakeFromNib is the caller's.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public static partial class NibLoader
	{
		public static void Connect (NSObject owner, NSView rootView, XElement scene)
		{
			var made = new System.Collections.Generic.List<(XElement Element, object Value)> ();
			for (var type = owner.GetType (); type != null && type != typeof (NSObject); type = type.BaseType) {
				foreach (var property in type.GetProperties (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (property.GetCustomAttribute<OutletAttribute> () == null || !property.CanWrite || property.GetValue (owner) != null)
						continue;
					var element = scene == null ? null : SceneElement (scene, property.Name);
					var value = RegisteredTypes.Create (OutletClass (element, property.PropertyType));
					property.SetValue (owner, value);
					if (value is NSView view && rootView != null && view != rootView)
						rootView.AddSubview (view);
					if (element != null) {
						ApplyScene (owner, element, value);
						made.Add ((element, value));
					}
				}
			}
			// A scene's table has the columns its element holds, in their order (an outlet's column is that outlet's).
			foreach (var table in made.Where (m => m.Value is NSTableView))
				foreach (var columnElement in table.Element.Descendants ("tableColumn")) {
					var column = made.FirstOrDefault (m => m.Element == columnElement).Value as NSTableColumn ?? new NSTableColumn ();
					column.Identifier = (string)columnElement.Attribute ("identifier");
					((NSTableView)table.Value).AddColumn (column);
				}
			// The scene's menu items go into the scene's menu that holds them, in their order.
			foreach (var menu in made.Where (m => m.Value is NSMenu))
				foreach (var itemElement in menu.Element.Descendants ("menuItem"))
					if (made.FirstOrDefault (m => m.Element == itemElement).Value is NSMenuItem item)
						((NSMenu)menu.Value).AddItem (item);
		}

		static XElement SceneElement (XElement scene, string outlet)
		{
			var connection = scene.Descendants ("outlet").FirstOrDefault (o => (string)o.Attribute ("property") == outlet);
			var id = (string)connection?.Attribute ("destination");
			return id == null ? null : scene.Descendants ().FirstOrDefault (e => (string)e.Attribute ("id") == id);
		}

		/// <summary>As on the host, an outlet's object is of the class its element names (a subclass of the outlet's
		/// declared type), else of the declared type.</summary>
		static Type OutletClass (XElement element, Type declared)
		{
			var named = (string)element?.Attribute ("customClass");
			var type = named == null ? null : RegisteredTypes.Find (named);
			return type != null && declared.IsAssignableFrom (type) ? type : declared;
		}

		static void ApplyScene (NSObject owner, XElement element, object value)
		{
			if (value is NSView view && (string)element.Attribute ("hidden") == "YES")
				view.Hidden = true;
			var layout = (string)element.Element ("collectionViewLayout")?.Attribute ("customClass");
			if (layout != null && value is NSCollectionView collectionView)
				collectionView.CollectionViewLayout = (NSCollectionViewLayout)RegisteredTypes.Create (RegisteredTypes.Find (layout));
			var cellType = (string)element.Element ("buttonCell")?.Attribute ("type");
			if (value is NSButton button && (cellType == "radio" || cellType == "check"))
				button.SetButtonType (cellType == "radio" ? NSButtonType.Radio : NSButtonType.Switch);
			if (value is NSTableView table)
				foreach (var cell in element.Descendants ("tableCellView").Where (c => c.Attribute ("customClass") != null))
					table.CellClasses [(string)cell.Attribute ("identifier")] = (string)cell.Attribute ("customClass");
			var action = element.Element ("connections")?.Elements ("action").FirstOrDefault ();
			if (action != null && value is NSControl control) {
				control.Target = owner;
				control.Action = new Selector ((string)action.Attribute ("selector"));
			}
		}
	}
}
