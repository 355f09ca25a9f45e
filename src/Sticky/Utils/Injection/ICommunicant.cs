using Sticky.Utils.Injection;
using UnityEngine;

namespace Sticky.Utils.Injection {
	/// <summary>
	/// Receives an event dispatcher to use as its communication channel.
	/// </summary>
	public interface ICommunicant {
		void RegisterCommunicationChannel (IEventDispatcher communicationChannel);
	}
}
