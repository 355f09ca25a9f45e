/*
 * Keeps the configured ladies and hands them out in shuffled rounds, so each owned lady is picked
 * once before any lady repeats. LadyConfigs returns a new list of enabled configs sorted by the
 * number after "LADY_" in their LadyType. GetLadyConfig() draws from unpickedLadies and skips both
 * ladies whose unlock item the inventory lacks and the lady picked last. When a round runs out, it
 * reshuffles and retries once.
 */
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;


namespace Game
{
    /// <summary>
    /// Controls the randomization sequence for each Lady per scene by instantiating a new instance of the event. It also controls when items are given.
    /// </summary>
    public class LadyLibrary : ScriptableObject, IService
    {
        [SerializeField]
        private List<LadyConfig> ladyConfigs;

		/// <summary>
		/// This is an insertion sort by number that is rebuilt on every read. A config is inserted
		/// only before a strictly larger number, so equal numbers keep their configured order. For
		/// example, LADY_3, LADY_1, LADY_2 come out as 1, 2, 3.
		/// </summary>
		public List<LadyConfig> LadyConfigs
		{
			get
			{
				var sortedLadies = new List<LadyConfig>();
				foreach (var configs in ladyConfigs)
				{
					if (!configs.IsEnabled)
					{
						continue;
					}
					
					var ladyIDAdded = false;

					int configLadyID = ParseLadyNumber(configs.LadyType);
					for (int i = 0; i < sortedLadies.Count; i++)
					{
						LadyConfig existingLady = sortedLadies[i];
						int existingLadyID = ParseLadyNumber(existingLady.LadyType);

						if (configLadyID < existingLadyID)
						{
							sortedLadies.Insert(i,configs);
							ladyIDAdded = true;
							break;
						}
					}

					if (!ladyIDAdded)
					{
						sortedLadies.Add(configs);
					}
				}

				return sortedLadies;
			}
		}

        /// <summary>
        /// Remembered so the next pick avoids the same lady twice in a row, including across a
        /// reshuffle.
        /// </summary>
        private LadyConfig lastPickedLady;
        // The next set of ladies to show
        private List<LadyConfig> unpickedLadies = new List<LadyConfig>();

        public LadyConfig GetLadyConfig()
        {
            lastPickedLady = GetLadyConfig(lastPickedLady, false);

            return lastPickedLady;
        }

        /// <summary>
        /// Searches all configs, including disabled ones, unlike GetLadyConfigFromUnlockItem, which
        /// uses the enabled, sorted list.
        /// </summary>
        public LadyConfig GetLadyConfig(LadyType ladyType)
        {
            for (int i = 0; i < ladyConfigs.Count; i++)
            {
                if (ladyConfigs[i].LadyType == ladyType)
                {
                    return ladyConfigs[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Strips the prefix and parses the rest, so LADY_12 gives 12. Every LadyType name must be
        /// LADY_ followed by an integer, or int.Parse throws.
        /// </summary>
        private int ParseLadyNumber(LadyType ladyType)
		{
			return int.Parse(ladyType.ToString().Remove(0, "LADY_".Length));
		}

        /// <summary>
        /// Gets the ladyconfig by it's quest unlock representation.
        /// </summary>
        /// <returns>The lady config from unlock item.</returns>
        /// <param name="unlockItem">Unlock item.</param>
        public LadyConfig GetLadyConfigFromUnlockItem(string unlockItem)
        {
            var configList = LadyConfigs;

            for(int i = 0; i < configList.Count; i++)
            {
                if(configList[i].LadyUnlockItem == unlockItem)
                {
                    return configList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The first unpicked, owned lady other than attemptAvoidConfig is chosen and removed from
        /// the round. If none qualifies on the first pass, the round is refilled and shuffled. The
        /// second pass then falls back to attemptAvoidConfig if it is still owned, and otherwise
        /// logs and returns null.
        /// </summary>
        private LadyConfig GetLadyConfig( LadyConfig attemptAvoidConfig, bool isRetry )
        {
            LadyConfig selectedConfig = null;

            foreach( var config in unpickedLadies )
            {
                if ( selectedConfig == null && 
                    GlobalServiceLocator.Instance.Get<InventoryService>().GetItemQuantity(config.LadyUnlockItem) >= 1 &&
                    config != attemptAvoidConfig)
                {
                    selectedConfig = config;
                }
            }
                 
            if ( isRetry && selectedConfig == null )
            {
                if (attemptAvoidConfig != null && 
                    GlobalServiceLocator.Instance.Get<InventoryService>().GetItemQuantity(attemptAvoidConfig.LadyUnlockItem) >= 1)
                {
                    return attemptAvoidConfig;
                }
                else
                {
                    Logger.LogError( "[Data]", this, "No valid lady configured." );
                    return null;
                }
            }

            if ( selectedConfig != null )
            {
                unpickedLadies.Remove( selectedConfig );
                return selectedConfig;
            }

            // Reached only when isRetry is false, so the recursion is at most one level deep.
            ResetUnpickedLadies();

            // try again..
            return GetLadyConfig( attemptAvoidConfig, true );
        }

        /// <summary>
        /// Refills from LadyConfigs, so only enabled ladies enter a round. Each shuffle is given a
        /// newly created System.Random.
        /// </summary>
        private void ResetUnpickedLadies()
        {
            unpickedLadies = new List<LadyConfig>( LadyConfigs );

            unpickedLadies.Shuffle( new System.Random() );
        }
    }
}
