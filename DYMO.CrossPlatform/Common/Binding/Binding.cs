using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings
{
	/// <summary>
	/// Keeps a destination property (of type T, e.g. a control's) in step with a source property (e.g. a view
	/// model's); both are named by dotted paths. Two-way unless OneWay: a change of the destination goes back to the
	/// source. The source is watched through INotifyPropertyChanged along its path, its notification (a control's
	/// IPropertyChangedNotification) and the events named by OnSourceEvent; the destination likewise.
	/// </summary>
	public class Binding<T> : IDisposable
	{
		readonly List<IDisposable> _hooks = new List<IDisposable> ();
		readonly List<(object Target, string Name)> _sourceEvents = new List<(object, string)> ();
		readonly List<(object Target, string Name)> _destinationEvents = new List<(object, string)> ();
		bool _oneWay, _onMainThread, _quiet, _ignoreComparison, _updating;

		public static Binding<T> Create () => new Binding<T> ();

		public object Source { get; set; }
		public string SourcePropName { get; set; }
		public IPropertyChangedNotification SourceNotification { get; set; }

		public object Destination { get; set; }
		public string DestinationPropName { get; set; }
		public IPropertyChangedNotification DestinationNotification { get; set; }

		public IValueConverter<T> Converter { get; private set; }

		public Binding<T> OneWay () { _oneWay = true; return this; }

		public Binding<T> TwoWay () { _oneWay = false; return this; }

		public Binding<T> WithConverter (IValueConverter<T> converter) { Converter = converter; return this; }

		/// <summary>The source's value is read again whenever that object raises that event.</summary>
		public Binding<T> OnSourceEvent (object target, string eventName) { _sourceEvents.Add ((target, eventName)); return this; }

		/// <summary>The destination's value goes back to the source whenever that object raises that event.</summary>
		public Binding<T> OnDestinationEvent (object target, string eventName) { _destinationEvents.Add ((target, eventName)); return this; }

		/// <summary>The destination is set on the main thread.</summary>
		public Binding<T> OnMainThread () { _onMainThread = true; return this; }

		/// <summary>A failing update is dropped without a log entry.</summary>
		public Binding<T> Quiet () { _quiet = true; return this; }

		/// <summary>The value is set even where it equals the current one.</summary>
		public Binding<T> IgnoreComparison () { _ignoreComparison = true; return this; }

		/// <summary>Starts watching both sides and sets the destination from the source.</summary>
		public Binding<T> Bind ()
		{
			Watch (Source, SourcePropName, SourceNotification, _sourceEvents, UpdateDestination);
			if (!_oneWay)
				Watch (Destination, DestinationPropName, DestinationNotification, _destinationEvents, UpdateSource);
			UpdateDestination ();
			return this;
		}

		void Watch (object root, string path, IPropertyChangedNotification notification, List<(object Target, string Name)> events, Action changed)
		{
			_hooks.Add (new PathWatcher (root, path, changed));
			notification = notification ?? root as IPropertyChangedNotification;
			if (notification != null) {
				EventHandler handler = (s, e) => changed ();
				notification.OnValueChanged += handler;
				_hooks.Add (new Unhook (() => notification.OnValueChanged -= handler));
			}
			// An event named that is the notification itself is watched once.
			foreach (var e in events)
				if (e.Target != notification || e.Name != nameof (IPropertyChangedNotification.OnValueChanged))
					_hooks.Add (EventHook.Subscribe (e.Target, e.Name, changed));
		}

		void UpdateDestination ()
		{
			if (_updating)
				return;
			Run (() => {
				var raw = PropertyPath.GetValue (Source, SourcePropName);
				var value = Converter != null ? Converter.PropertyGetConverter (raw) : (T)PropertyPath.ConvertTo (raw, typeof (T));
				if (_onMainThread)
					ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper> ().InvokeOnMainThread (() => Run (() => Set (Destination, DestinationPropName, value)));
				else
					Set (Destination, DestinationPropName, value);
			});
		}

		void UpdateSource ()
		{
			if (_updating)
				return;
			Run (() => {
				var value = (T)PropertyPath.ConvertTo (PropertyPath.GetValue (Destination, DestinationPropName), typeof (T));
				Set (Source, SourcePropName, Converter != null ? Converter.PropertySetConverter (value) : value);
			});
		}

		void Set (object root, string path, object value)
		{
			if (!_ignoreComparison && PropertyPath.CanRead (root, path) && Equals (PropertyPath.GetValue (root, path), value))
				return;
			_updating = true;
			try {
				PropertyPath.SetValue (root, path, value);
			} finally {
				_updating = false;
			}
		}

		void Run (Action action)
		{
			try {
				action ();
			} catch (Exception e) {
				if (!_quiet)
					DYMOLog.Error (e);
			}
		}

		public void Dispose ()
		{
			foreach (var hook in _hooks)
				hook.Dispose ();
			_hooks.Clear ();
			if (SourceNotification != null && SourceNotification != Source)
				SourceNotification.Dispose ();
			if (DestinationNotification != null && DestinationNotification != Destination)
				DestinationNotification.Dispose ();
			SourceNotification = DestinationNotification = null;
		}
	}

	/// <summary>
	/// Creates a binding whose destination takes values of type T: Binding.Create&lt;T&gt; () is Binding&lt;T&gt;.Create ().
	/// </summary>
	public static class Binding
	{
		public static Binding<T> Create<T> () => Binding<T>.Create ();
	}

	/// <summary>
	/// Runs a command when a control asks for it (When) or an object raises a named event (OnEvent), with a fixed
	/// or a bound parameter, if the command can run; a control that can be disabled follows CanExecute.
	/// </summary>
	public class CommandBinding : IDisposable
	{
		readonly List<IDisposable> _hooks = new List<IDisposable> ();
		readonly List<(object Target, string Name)> _events = new List<(object, string)> ();
		ICommandInitiated _control;
		ICommand _command;
		object _parameter;
		Func<object> _boundParameter;

		public static CommandBinding Create () => new CommandBinding ();

		/// <summary>What asks for the command; one set by a platform extension (a watcher of a control) is disposed with the binding.</summary>
		public ICommandInitiated Notification { get; set; }

		public CommandBinding When (ICommandInitiated control)
		{
			Notification = _control = control;
			return this;
		}

		public CommandBinding OnEvent (object target, string eventName) { _events.Add ((target, eventName)); return this; }

		public CommandBinding Execute (ICommand command) { _command = command; return this; }

		public CommandBinding WithParameter (object parameter) { _parameter = parameter; return this; }

		/// <summary>The parameter is that property's value at the time the command runs.</summary>
		public CommandBinding WithBoundParameter (object target, string propName)
		{
			_boundParameter = () => PropertyPath.GetValue (target, propName);
			return this;
		}

		object Parameter => _boundParameter != null ? _boundParameter () : _parameter;

		public CommandBinding Bind ()
		{
			var notification = Notification;
			if (notification != null) {
				EventHandler handler = (s, e) => Run ();
				notification.OnCommandInitiated += handler;
				_hooks.Add (new Unhook (() => notification.OnCommandInitiated -= handler));
			}
			foreach (var e in _events)
				_hooks.Add (EventHook.Subscribe (e.Target, e.Name, Run));
			if (notification is ICommandInitiatedWithEnabling enabling) {
				EventHandler handler = (s, e) => enabling.Enabled = _command.CanExecute (Parameter);
				_command.CanExecuteChanged += handler;
				_hooks.Add (new Unhook (() => _command.CanExecuteChanged -= handler));
				enabling.Enabled = _command.CanExecute (Parameter);
			}
			return this;
		}

		void Run ()
		{
			var parameter = Parameter;
			if (_command.CanExecute (parameter))
				_command.Execute (parameter);
		}

		public void Dispose ()
		{
			foreach (var hook in _hooks)
				hook.Dispose ();
			_hooks.Clear ();
			if (Notification != null && Notification != _control)
				Notification.Dispose ();
			Notification = null;
		}
	}

	/// <summary>
	/// Names a binding's two sides: by object and dotted path, or by object and member lambda.
	/// </summary>
	public static class FluentExtensions
	{
		public static Binding<T> FromSource<T> (this Binding<T> binding, object source, string propName)
		{
			binding.Source = source;
			binding.SourcePropName = propName;
			return binding;
		}

		public static Binding<T> ToDestination<T> (this Binding<T> binding, object destination, string propName)
		{
			binding.Destination = destination;
			binding.DestinationPropName = propName;
			return binding;
		}

		public static Binding<T> FromSource<T, S> (this Binding<T> binding, S source, Expression<Func<S, object>> member) => binding.FromSource (source, PropertyPath.Of (member));

		public static Binding<T> ToDestination<T, D> (this Binding<T> binding, D destination, Expression<Func<D, object>> member) => binding.ToDestination (destination, PropertyPath.Of (member));

		public static SourceMember<T, S> FromSource<T, S> (this Binding<T> binding, S source) => new SourceMember<T, S> (binding, source);

		public static DestinationMember<T> ToDestination<T> (this Binding<T> binding) => new DestinationMember<T> (binding);
	}

	public class SourceMember<T, S>
	{
		readonly Binding<T> _binding;
		readonly S _source;

		public SourceMember (Binding<T> binding, S source)
		{
			_binding = binding;
			_source = source;
		}

		public Binding<T> Member (Expression<Func<S, object>> member) => _binding.FromSource (_source, PropertyPath.Of (member));
	}

	public class DestinationMember<T>
	{
		readonly Binding<T> _binding;

		public DestinationMember (Binding<T> binding)
		{
			_binding = binding;
		}

		public Binding<T> Member<D> (D destination, Expression<Func<D, object>> member) => _binding.ToDestination (destination, PropertyPath.Of (member));
	}
}
