/*
 * An abstract boost factory. Construct builds an UpgradableBoost from the base config, the
 * generated spawn conditions and cost payers (copied into arrays) and the serialized unlock item
 * type. That item type is also exposed through IUpgradableBoost for upgrade lookups.
 */
namespace Game
{

	using Sticky.Utils;
	using Sticky.Utils.Weave;
	using UnityEngine;
	using System.Collections.Generic;

	public abstract class UpgradableBoostConfigurationFactory : BaseBoostConfigurationFactory, IUpgradableBoost
	{
		// PUBLIC MEMBERS

		public string UnlockItemType
		{
			get { return unlockItemType; }
		}

		// PRIVATE AND PROTECTED MEMBERS

		[SerializeField, ConstantTag(typeof(string), typeof(ItemType))]
		private string unlockItemType;

		// BaseBoostConfigurationFactory CONTRACT

		public override Boost Construct()
		{
			List<IBoostSpawnCondition> conditions = GenerateConditions();
			List<IBoostActivationCostPayer> costPayers = GenerateCostPayers();
			return new UpgradableBoost(baseConfig, conditions.ToArray(), costPayers.ToArray(), unlockItemType);
		}
	}

}
