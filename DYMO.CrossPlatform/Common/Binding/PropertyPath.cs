using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings
{
	/// <summary>
	/// Reads and writes a property named by a dotted path ("LabelObject.FontInfo.IsBold") by reflection.
	/// </summary>
	static class PropertyPath
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static PropertyInfo Find (Type type, string name)
		{
			for (; type != null; type = type.BaseType) {
				var property = type.GetProperty (name, Flags);
				if (property != null)
					return property;
			}
			return null;
		}

		static PropertyInfo Required (object owner, string name)
		{
			return Find (owner.GetType (), name) ?? throw new ArgumentException ($"{owner.GetType ().Name} has no property {name}");
		}

		/// <summary>The object that holds the path's last property, or null where a step on the way is null.</summary>
		static object Owner (object root, string [] parts)
		{
			var owner = root;
			for (int i = 0; i < parts.Length - 1 && owner != null; i++)
				owner = Required (owner, parts [i]).GetValue (owner);
			return owner;
		}

		/// <summary>The value at the path; null where a step on the way is null.</summary>
		public static object GetValue (object root, string path)
		{
			var parts = path.Split ('.');
			var owner = Owner (root, parts);
			return owner == null ? null : Required (owner, parts [parts.Length - 1]).GetValue (owner);
		}

		/// <summary>Sets the value at the path, converted to the property's type; nothing happens where a step on the way is null.</summary>
		public static void SetValue (object root, string path, object value)
		{
			var parts = path.Split ('.');
			var owner = Owner (root, parts);
			if (owner == null)
				return;
			var property = Required (owner, parts [parts.Length - 1]);
			property.SetValue (owner, ConvertTo (value, property.PropertyType));
		}

		public static bool CanRead (object root, string path)
		{
			var parts = path.Split ('.');
			var owner = Owner (root, parts);
			return owner != null && Required (owner, parts [parts.Length - 1]).GetMethod != null;
		}

		public static object ConvertTo (object value, Type type)
		{
			if (value == null)
				return type.IsValueType && Nullable.GetUnderlyingType (type) == null ? Activator.CreateInstance (type) : null;
			if (type.IsInstanceOfType (value))
				return value;
			type = Nullable.GetUnderlyingType (type) ?? type;
			if (value is NFloat nfloat)
				value = nfloat.Value;
			if (type == typeof (NFloat))
				return new NFloat (Convert.ToDouble (value, CultureInfo.CurrentCulture));
			if (type == typeof (string))
				return value.ToString ();
			if (type.IsEnum)
				return value is string text ? Enum.Parse (type, text) : Enum.ToObject (type, value);
			return Convert.ChangeType (value, type, CultureInfo.CurrentCulture);
		}

		/// <summary>The dotted path of a member lambda such as m => m.LabelObject.Rotation.</summary>
		public static string Of (LambdaExpression member)
		{
			var names = new List<string> ();
			var expression = member.Body;
			while (expression is UnaryExpression unary)
				expression = unary.Operand;
			while (expression is MemberExpression access) {
				names.Insert (0, access.Member.Name);
				expression = access.Expression;
			}
			if (names.Count == 0)
				throw new ArgumentException ("Not a property path: " + member);
			return string.Join (".", names);
		}
	}

	/// <summary>
	/// Watches every object along a dotted path that tells of its changes (INotifyPropertyChanged) and calls back
	/// when a property on the path changes; a step that changes is watched anew.
	/// </summary>
	sealed class PathWatcher : IDisposable
	{
		readonly object _root;
		readonly string [] _parts;
		readonly Action _changed;
		readonly List<Action> _unhooks = new List<Action> ();

		public PathWatcher (object root, string path, Action changed)
		{
			_root = root;
			_parts = path.Split ('.');
			_changed = changed;
			Hook ();
		}

		void Hook ()
		{
			Dispose ();
			var current = _root;
			for (int i = 0; i < _parts.Length && current != null; i++) {
				var name = _parts [i];
				var last = i == _parts.Length - 1;
				if (current is INotifyPropertyChanged notifying) {
					PropertyChangedEventHandler handler = (s, e) => {
						if (!string.IsNullOrEmpty (e.PropertyName) && e.PropertyName != name)
							return;
						if (!last)
							Hook ();
						_changed ();
					};
					notifying.PropertyChanged += handler;
					_unhooks.Add (() => notifying.PropertyChanged -= handler);
				}
				if (!last)
					current = PropertyPath.Find (current.GetType (), name)?.GetValue (current);
			}
		}

		public void Dispose ()
		{
			foreach (var unhook in _unhooks)
				unhook ();
			_unhooks.Clear ();
		}
	}

	/// <summary>
	/// Runs an action when an object raises the event of that name, whatever the event's handler type.
	/// </summary>
	static class EventHook
	{
		public static IDisposable Subscribe (object target, string eventName, Action action)
		{
			EventInfo info = null;
			for (var type = target.GetType (); type != null && info == null; type = type.BaseType)
				info = type.GetEvent (eventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (info == null)
				throw new ArgumentException ($"{target.GetType ().Name} has no event {eventName}");
			var parameters = info.EventHandlerType.GetMethod ("Invoke").GetParameters ().Select (p => Expression.Parameter (p.ParameterType)).ToArray ();
			var handler = Expression.Lambda (info.EventHandlerType, Expression.Invoke (Expression.Constant (action)), parameters).Compile ();
			info.GetAddMethod (true).Invoke (target, new object [] { handler });
			return new Unhook (() => info.GetRemoveMethod (true).Invoke (target, new object [] { handler }));
		}
	}

	sealed class Unhook : IDisposable
	{
		Action _action;

		public Unhook (Action action)
		{
			_action = action;
		}

		public void Dispose ()
		{
			_action?.Invoke ();
			_action = null;
		}
	}
}
