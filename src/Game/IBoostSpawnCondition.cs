namespace Game
{
	/// <summary>
	/// A condition under which a boost may spawn.
	/// </summary>
	public interface IBoostSpawnCondition
	{
	}
}
