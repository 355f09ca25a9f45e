using System.Collections.Generic;
using System.Linq;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeCore;

namespace Sticky.Utils.NodeRuntime
{
	/// <summary>
	/// One layer's walk through a StateMachineData: the current state, the states it came through (to go back to)
	/// and the rules and actions made for the current state.
	/// </summary>
	public class StateMachine
	{
		private readonly Stack<StateNode> history = new Stack<StateNode>();
		private KeyValuePair<TransitionNode, Rule[]>[] transitions = new KeyValuePair<TransitionNode, Rule[]>[0];

		public StateMachine(StateMachineData data)
		{
			Data = data;
		}

		public StateMachineData Data { get; private set; }

		public StateNode CurrentState { get; private set; }

		public StateNode PreviousState { get; private set; }

		public Rule[] Rules
		{
			get { return transitions.SelectMany(t => t.Value).ToArray(); }
		}

		public Action[] Actions { get; private set; }

		/// <summary>
		/// Makes the state current with new rules and actions; remember keeps the state left, to go back to,
		/// unless it only passes on (all its transitions wait for no event), as a "Clear state" does.
		/// </summary>
		public void MoveTo(StateNode state, bool remember)
		{
			if (remember && CurrentState != null && CurrentState.transitions.Any(t => !string.IsNullOrEmpty(t.on)))
			{
				history.Push(CurrentState);
			}
			PreviousState = CurrentState;
			CurrentState = state;
			transitions = state.transitions.Select(t => new KeyValuePair<TransitionNode, Rule[]>(t, t.rules.Select(r => r.Create<Rule>()).ToArray())).ToArray();
			Actions = state.actions.Select(a => a.Create<Action>()).ToArray();
		}

		/// <summary>
		/// The state remembered last, taken from the history; null when there is none.
		/// </summary>
		public StateNode PopHistory()
		{
			return history.Count > 0 ? history.Pop() : null;
		}

		/// <summary>
		/// The first transition of the current state that is taken on this event (with none, that waits for no
		/// event) and whose rules are all valid; null when there is none.
		/// </summary>
		public TransitionNode FindTransition(FlowEvent flowEvent)
		{
			return transitions.Where(t => t.Key.IsTakenOn(flowEvent) && t.Value.All(r => r.Valid)).Select(t => t.Key).FirstOrDefault();
		}
	}
}
