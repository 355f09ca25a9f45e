using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
	public class DuplicateLootService : IService
	{
		private RuleService ruleService;

		public DuplicateLootService(RuleService ruleService)
		{
			this.ruleService = ruleService;
		}

		/// <summary>
		/// Gets the powerup value for the amount of loot to give when a boost pack is obtained
		/// </summary>
		/// <returns>The boost pack value for rarity.</returns>
		/// <param name="config">Item config.</param>
		public int GetBoostPackValueForRarity(ItemConfig config)
		{
			if (config != null)
			{
				// Each rarity reads its own rule, with 1 when the rule is absent.
				switch (config.RarityType)
				{
					case RarityType.COMMON:
						var commonReturnValue = ruleService.GetIntRule("duplicateCommonReturnValue", 1);
						return commonReturnValue.Value;
					case RarityType.UNCOMMON:
						var uncommonReturnValue = ruleService.GetIntRule("duplicateUncommonReturnValue", 1);
						return uncommonReturnValue.Value;
					case RarityType.RARE:
						var rareReturnValue = ruleService.GetIntRule("duplicateRareReturnValue", 1);
						return rareReturnValue.Value;
					case RarityType.EPIC:
						var epicReturnValue = ruleService.GetIntRule("duplicateEpicReturnValue", 1);
						return epicReturnValue.Value;
				}
			}

			// Null configs and rarities without a case give 1 loot item.
			return 1;
		}
	}
}
