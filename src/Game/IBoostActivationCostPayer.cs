namespace Game
{
	/// <summary>
	/// Pays what activating a boost costs.
	/// </summary>
	public interface IBoostActivationCostPayer
	{
	}
}
