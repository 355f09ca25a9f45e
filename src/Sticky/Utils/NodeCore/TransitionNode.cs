using System;
using System.Collections.Generic;
using Sticky.Utils.Flow;

namespace Sticky.Utils.NodeCore
{
	/// <summary>
	/// A way out of a state: taken on the FlowEvent named in "on" (its class's name or full name), or, with no
	/// "on", as soon as its rules are all valid; it leads to the state named in "to", or with no "to" it ends the
	/// layer.
	/// </summary>
	[Serializable]
	public class TransitionNode
	{
		public string on;
		public string to;
		public List<ScriptNode> rules = new List<ScriptNode>();

		/// <summary>
		/// With no event, whether it waits for none.
		/// </summary>
		public bool IsTakenOn(FlowEvent flowEvent)
		{
			if (flowEvent == null)
			{
				return string.IsNullOrEmpty(on);
			}
			return on == flowEvent.GetType().Name || on == flowEvent.GetType().FullName;
		}
	}
}
