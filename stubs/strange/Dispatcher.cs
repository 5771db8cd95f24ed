// Stand-in for StrangeIoC's event dispatcher (IDispatcher, IEventDispatcher, IEvent and the callbacks); the library is not available here.
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.api
{
	public interface IDispatcher
	{
		void Dispatch(object eventType);
		void Dispatch(object eventType, object data);
	}
}

namespace strange.extensions.dispatcher.eventdispatcher.api
{
	using strange.extensions.dispatcher.api;

	public interface IEvent
	{
		object type { get; set; }
		object target { get; set; }
		object data { get; set; }
	}

	public delegate void EventCallback(IEvent payload);
	public delegate void EmptyCallback();

	public interface IEventDispatcher : IDispatcher
	{
		void AddListener(object evt, EventCallback callback);
		void AddListener(object evt, EmptyCallback callback);
		void RemoveListener(object evt, EventCallback callback);
		void RemoveListener(object evt, EmptyCallback callback);
	}
}

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
	sealed class DispatchedEvent : IEvent
	{
		public object type { get; set; }
		public object target { get; set; }
		public object data { get; set; }
	}

	// Each dispatch first lets the command binder react (its chains start), then calls the listeners of that event
	// type in the order they were added. Listeners added or removed during a dispatch, and dispatches made from
	// inside a listener or a command, are handled: a listener removed meanwhile is not called.
	public class EventDispatcher : IEventDispatcher
	{
		readonly Dictionary<object, List<Delegate>> listeners = new Dictionary<object, List<Delegate>>();
		internal Action<IEvent> trigger;

		public void Dispatch(object eventType) { Dispatch(eventType, null); }

		public void Dispatch(object eventType, object data)
		{
			var evt = new DispatchedEvent { type = eventType, target = this, data = data };
			trigger?.Invoke(evt);
			if (!listeners.TryGetValue(eventType, out var list) || list.Count == 0)
				return;
			foreach (Delegate cb in list.ToArray())
			{
				if (!list.Contains(cb))
					continue;
				if (cb is EventCallback full)
					full(evt);
				else
					((EmptyCallback)cb)();
			}
		}

		public void AddListener(object evt, EventCallback callback) { Add(evt, callback); }
		public void AddListener(object evt, EmptyCallback callback) { Add(evt, callback); }
		public void RemoveListener(object evt, EventCallback callback) { Remove(evt, callback); }
		public void RemoveListener(object evt, EmptyCallback callback) { Remove(evt, callback); }

		void Add(object evt, Delegate cb)
		{
			if (cb == null)
				return;
			if (!listeners.TryGetValue(evt, out var list))
				listeners[evt] = list = new List<Delegate>();
			if (!list.Contains(cb))
				list.Add(cb);
		}

		void Remove(object evt, Delegate cb)
		{
			if (cb != null && listeners.TryGetValue(evt, out var list))
				list.Remove(cb);
		}
	}
}
