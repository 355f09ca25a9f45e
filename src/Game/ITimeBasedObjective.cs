namespace Game
{
	/// <summary>
	/// An objective whose score is the time taken.
	/// </summary>
	public interface ITimeBasedObjective
	{
		System.TimeSpan TimeTaken { get; }
	}
}
