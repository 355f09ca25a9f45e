using System;
using System.Collections.Generic;

namespace Sticky.Utils.NodeCore
{
	/// <summary>
	/// A state of the flow: the prefabs it shows (Resources paths), the scoped services that run while it is
	/// current (their full class names), those of the state left that it keeps running until it is left itself
	/// (keep), the actions it runs on entry and its transitions, tried in order.
	/// </summary>
	[Serializable]
	public class StateNode
	{
		public string name;
		public List<string> show = new List<string>();
		public List<string> services = new List<string>();
		public List<string> keep = new List<string>();
		public List<ScriptNode> actions = new List<ScriptNode>();
		public List<TransitionNode> transitions = new List<TransitionNode>();

		public string Name
		{
			get { return name; }
		}
	}
}
