/*
 * An event bus. Handlers subscribe by generic type, by a Type with no argument, or to all events.
 * Invoke dispatches an object by generic or runtime type, and TotalListeners counts the
 * subscribers.
 */
using System;

namespace Sticky.Utils {
	/// <summary>
	/// Allow subscription and unsubscription to a certain event type.
	/// </summary>
	public interface IEventDispatcher : IDisposable {

		int TotalListeners { get; }

		string Name { get; }

		void SubscribeToAll (Action<object> handler);
		void SubscribeToType (Type type, Action handler);
		void Subscribe<T>(Action<T> handler);

		void UnsubscribeToAll (Action<object> handler);
		void UnsubscribeToType (Type type, Action handler);
		void Unsubscribe<T>(Action<T> handler);

		void Invoke<T>(T eventObject);
		void Invoke(Type type, object eventObject);
	}

}
