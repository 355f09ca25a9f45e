using System;
using System.Collections.Generic;
using System.Linq;

namespace Sticky.Utils.Events
{
	/// <summary>
	/// Passes each invoked event to the handlers subscribed to its type and to those subscribed to all events.
	/// The handlers are copied before they are called, so a handler may subscribe or unsubscribe others meanwhile.
	/// </summary>
	public class EventDispatcher : IEventDispatcher
	{
		/// <summary>
		/// Per event type, each handler as subscribed (to find it again on unsubscribe) and as it is called.
		/// </summary>
		private readonly Dictionary<Type, List<KeyValuePair<Delegate, Action<object>>>> typeHandlers = new Dictionary<Type, List<KeyValuePair<Delegate, Action<object>>>>();
		private readonly List<Action<object>> allHandlers = new List<Action<object>>();

		public EventDispatcher(string name)
		{
			Name = name;
		}

		public int TotalListeners
		{
			get { return allHandlers.Count + typeHandlers.Values.Sum(handlers => handlers.Count); }
		}

		public string Name { get; private set; }

		public void SubscribeToAll(Action<object> handler)
		{
			allHandlers.Add(handler);
		}

		public void SubscribeToType(Type type, Action handler)
		{
			Add(type, handler, eventObject => handler());
		}

		public void Subscribe<T>(Action<T> handler)
		{
			Add(typeof(T), handler, eventObject => handler((T)eventObject));
		}

		public void UnsubscribeToAll(Action<object> handler)
		{
			allHandlers.Remove(handler);
		}

		public void UnsubscribeToType(Type type, Action handler)
		{
			Remove(type, handler);
		}

		public void Unsubscribe<T>(Action<T> handler)
		{
			Remove(typeof(T), handler);
		}

		/// <summary>
		/// Goes to the subscribers of the event's own type, whatever type it is passed as.
		/// </summary>
		public void Invoke<T>(T eventObject)
		{
			Invoke(eventObject.GetType(), eventObject);
		}

		public void Invoke(Type type, object eventObject)
		{
			List<KeyValuePair<Delegate, Action<object>>> handlers;
			if (typeHandlers.TryGetValue(type, out handlers))
			{
				foreach (KeyValuePair<Delegate, Action<object>> handler in handlers.ToArray())
				{
					handler.Value(eventObject);
				}
			}
			foreach (Action<object> handler in allHandlers.ToArray())
			{
				handler(eventObject);
			}
		}

		public void Dispose()
		{
			typeHandlers.Clear();
			allHandlers.Clear();
		}

		private void Add(Type type, Delegate handler, Action<object> call)
		{
			List<KeyValuePair<Delegate, Action<object>>> handlers;
			if (!typeHandlers.TryGetValue(type, out handlers))
			{
				handlers = new List<KeyValuePair<Delegate, Action<object>>>();
				typeHandlers[type] = handlers;
			}
			handlers.Add(new KeyValuePair<Delegate, Action<object>>(handler, call));
		}

		private void Remove(Type type, Delegate handler)
		{
			List<KeyValuePair<Delegate, Action<object>>> handlers;
			if (typeHandlers.TryGetValue(type, out handlers))
			{
				int index = handlers.FindIndex(pair => pair.Key.Equals(handler));
				if (index >= 0)
				{
					handlers.RemoveAt(index);
				}
			}
		}
	}
}
