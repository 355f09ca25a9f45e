namespace Game
{
	/// <summary>
	/// A boost with its spawn conditions and activation cost payers, whose upgrades are counted by the
	/// inventory item of UnlockItemType.
	/// </summary>
	public class UpgradableBoost : Boost, IUpgradableBoost
	{
		private readonly IBoostSpawnCondition[] conditions;
		private readonly IBoostActivationCostPayer[] costPayers;
		private readonly string unlockItemType;

		public UpgradableBoost(BoostConfig boostConfig, IBoostSpawnCondition[] conditions, IBoostActivationCostPayer[] costPayers, string unlockItemType)
		{
			BoostConfig = boostConfig;
			this.conditions = conditions;
			this.costPayers = costPayers;
			this.unlockItemType = unlockItemType;
		}

		public string UnlockItemType
		{
			get { return unlockItemType; }
		}
	}
}
