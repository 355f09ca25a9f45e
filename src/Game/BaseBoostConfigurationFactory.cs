namespace Game
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Builds a boost from its base configuration, with the conditions under which it spawns and
	/// the payers of its activation cost that each kind of factory generates.
	/// </summary>
	public abstract class BaseBoostConfigurationFactory : ScriptableObject
	{
		[SerializeField]
		protected BoostConfig baseConfig;

		public abstract Boost Construct();

		protected abstract List<IBoostSpawnCondition> GenerateConditions();

		protected abstract List<IBoostActivationCostPayer> GenerateCostPayers();
	}
}
