namespace Game
{
	/// <summary>
	/// A boost whose upgrades are counted by the inventory item of this type.
	/// </summary>
	public interface IUpgradableBoost
	{
		string UnlockItemType { get; }
	}
}
