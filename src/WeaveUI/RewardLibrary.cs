/*
 * A ScriptableObject list of reward configurations with a fallback. A lookup returns the first
 * configuration whose ItemID matches, or fallbackConfiguration when none does.
 */
using UnityEngine;

namespace WeaveUI {
	public class RewardLibrary : RewardLibraryBase {

        [SerializeField]
        private RewardConfiguration[] configuration;

        [SerializeField]
        private RewardConfiguration fallbackConfiguration;

        public override RewardConfiguration[] RewardConfiguration { get { return configuration; } }

        public override RewardConfiguration GetRewardConfigurationForItem(string itemID) {
            foreach (RewardConfiguration rewardConfiguration in configuration) {
                if (rewardConfiguration.ItemID == itemID)
                    return rewardConfiguration;
            }

            // Because of this fallback, the lookup returns null only when the fallback field
            // itself is null. RewardLibraryService stops at the first non-null result.
            return fallbackConfiguration;
        }
    }

    public abstract class RewardLibraryBase : ScriptableObject, IRewardLibrary {

        public abstract RewardConfiguration[] RewardConfiguration { get; }

        public abstract RewardConfiguration GetRewardConfigurationForItem(string itemID);
    }
}
