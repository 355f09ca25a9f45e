namespace Game
{
	/// <summary>
	/// An objective that is won by reaching a goal.
	/// </summary>
	public interface IReachableObjective
	{
		int Goal { get; }
		bool GoalReached { get; }
	}
}
