using System.Collections.Generic;
using UnityEngine;

namespace Sticky.Utils.NodeCore
{
	/// <summary>
	/// The graph of a flow layer, loaded from its JSON in Resources: its states, the first of which it starts in.
	/// </summary>
	public class StateMachineData : ScriptableObject
	{
		[SerializeField]
		private List<StateNode> states = new List<StateNode>();

		public StateNode StartState
		{
			get { return states[0]; }
		}

		public StateNode GetState(string name)
		{
			StateNode state = states.Find(s => s.Name == name);
			if (state == null)
			{
				throw new KeyNotFoundException(this.name + " has no state named " + name);
			}
			return state;
		}
	}
}
