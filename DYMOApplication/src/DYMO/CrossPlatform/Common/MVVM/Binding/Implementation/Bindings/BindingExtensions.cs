/*
 * Fluent setters that fill in a property binding's source and destination (an object plus a
 * property name) or a command binding's trigger, each returning the same binding so calls can be
 * chained.
 */
using System;
using AppKit;
using DYMO.Application.Mac.MVVM.Binding;
using DYMO.Application.Mac.MVVM.Binding.ControlChangeNotifications;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using Foundation;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings
{
	public static class BindingExtensions
	{
		public static Binding<DEST> FromSource<DEST>(this Binding<DEST> binding, NSObject obj, string propName)
		{
			binding.Source = obj;
			binding.SourcePropName = propName;
			
			// When the factory throws NotSupportedException for this kind of object, the
			// notification is left as it was while the source is still set; other exceptions
			// propagate.
			try
			{
				binding.SourceNotification = ControlChangedNotificationFactory.CreateControlPropertyChanged(obj);
			}
			catch (NotSupportedException)
			{}
			return binding;
		}
		
		public static Binding<DEST> ToDestination<DEST>(this Binding<DEST> binding, NSObject obj, string propName)
		{
			binding.Destination = obj;
			binding.DestinationPropName = propName;
		
			// Same rule as the source side: an unsupported destination keeps its previous
			// DestinationNotification.
			try
			{
				binding.DestinationNotification = ControlChangedNotificationFactory.CreateControlPropertyChanged(obj);
			}
			catch (NotSupportedException)
			{}
			
			return binding;
		}
		
		public static CommandBinding WhenButtonPressed(this CommandBinding binding, NSButton button)
		{
			binding.Notification = new ButtonClickedNotification(button);
			return binding;
		}
		
		public static CommandBinding WhenMenuItemClicked(this CommandBinding binding, NSMenuItem menuItem)
		{
			binding.Notification = new MenuItemClickedNotification(menuItem);
			return binding;
		}
    }
}
