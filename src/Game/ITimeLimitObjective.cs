namespace Game
{
	/// <summary>
	/// An objective played against a time limit that can be extended or cut while it runs.
	/// </summary>
	public interface ITimeLimitObjective
	{
		bool TimeLimitReached { get; }
		System.TimeSpan TimeRemaining { get; }

		void ModifyTimeRemaining(float secondDifference);
	}
}
