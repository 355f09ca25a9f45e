using UnityEngine;
using SLinq;
using Sticky.Utils.Flow;

namespace Sticky.Utils.NodeRuntime
{
	/// <summary>
	/// Exposes a state machine, a layer activator and a Unity serialization object.
	/// </summary>
	public interface IStateMachineContainer {
		UnityEngine.Object SerializationObject{ get; }
		StateMachine StateMachine{ get; }
		LayerActivator Activator{ get; }
	}
}
