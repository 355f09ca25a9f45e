namespace Game
{
	/// <summary>
	/// The configuration of a tournament objective.
	/// </summary>
	public interface IObjectiveConfig
	{
	}
}
