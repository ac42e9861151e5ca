using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.CrossPlatform.Services.Interfaces
{
	/// <summary>
	/// The program's event aggregator: one shared instance of each event class.
	/// </summary>
	public interface IDYMOEventService
	{
		T GetEvent<T> () where T : DYMOEventBase, new();
	}
}

namespace DYMO.CrossPlatform.Services.ServiceImplementations.EventService
{
	/// <summary>Where a subscriber is called: on the publisher's thread or on the main thread.</summary>
	public enum EDYMOEventType
	{
		PublisherThread,
		MainThread
	}

	public abstract class DYMOEventBase
	{
	}

	/// <summary>
	/// An event with a payload of type T. Publish calls every subscriber (on the main thread where it subscribed so);
	/// a subscriber with a filter gets only what is published with no filter or with the same one. A subscriber that
	/// throws is logged and the others are still called.
	/// </summary>
	public class DYMOEvent<T> : DYMOEventBase
	{
		class Subscription
		{
			public Action<T> Action;
			public EDYMOEventType EventType;
			public string Filter;
		}

		readonly List<Subscription> _subscriptions = new List<Subscription> ();

		public void Subscribe (Action<T> action, EDYMOEventType eventType = EDYMOEventType.PublisherThread, string filter = null)
		{
			lock (_subscriptions)
				_subscriptions.Add (new Subscription { Action = action, EventType = eventType, Filter = filter });
		}

		public void Publish (T payload, object sender = null, string filter = null)
		{
			List<Subscription> subscriptions;
			lock (_subscriptions)
				subscriptions = _subscriptions.Where (s => filter == null || s.Filter == null || s.Filter == filter).ToList ();
			foreach (var subscription in subscriptions) {
				Action call = () => {
					try {
						subscription.Action (payload);
					} catch (Exception e) {
						DYMOLog.Info ($"{GetType ().Name} published by {sender?.GetType ().Name ?? "(no sender)"}: a subscriber failed");
						DYMOLog.Error (e);
					}
				};
				if (subscription.EventType == EDYMOEventType.MainThread)
					Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper> ().InvokeOnMainThread (call);
				else
					call ();
			}
		}
	}

	[DYMOServiceExport (typeof (IDYMOEventService))]
	public class DYMOEventService : IDYMOEventService
	{
		readonly ConcurrentDictionary<Type, DYMOEventBase> _events = new ConcurrentDictionary<Type, DYMOEventBase> ();

		public T GetEvent<T> () where T : DYMOEventBase, new() => (T)_events.GetOrAdd (typeof (T), t => new T ());
	}
}
