/*
 * Decides once, at Start, whether a pooled coin appears at this spawner's position. The percentage
 * chance comes from the game settings service and depends on the current objective's tournament
 * slot, with slot 0 when there is no tournament. The spawner keeps the coin until the pool takes
 * it back, and returns it itself when destroyed.
 */
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils;

namespace Game {
	public class CoinSpawner : Spawner, ISnappable, IPositionWithPlatform {
		[SerializeField] bool ignoreSnapping = false;

		Coin coin;

		public bool IgnoreSnapping {
			get { return ignoreSnapping; }
		}

		public void Start() {
			GameSettingsService gameSettingsService = GlobalServiceLocator.Instance.Get<GameSettingsService>();
			CurrentObjectiveService currentObjectiveService = GlobalServiceLocator.Instance.Get<CurrentObjectiveService>();
			int spawnChance = gameSettingsService.GetCoinSpawnChance(currentObjectiveService.CurrentObjective.AssociatedTournament == null ? 0 : currentObjectiveService.CurrentObjective.AssociatedTournament.GetSlot());
			
			// The integer Random.Range excludes its upper bound, so rnd is 0 to 99, and the <=
			// test spawns on chance + 1 of 100 rolls. For example, a chance of 30 spawns on rolls
			// 0 through 30.
			int rnd = Random.Range(0, 100);
			if (forceSpawn || rnd <= spawnChance) {
				coin = GlobalServiceLocator.Instance.Get<CoinPoolService>().GetCoin();
				// The handler clears the coin field whenever the pool reclaims the coin, so
				// OnDestroy will not return it a second time.
				coin.ReturnToPoolHandler += OnCoinReturnedToPool;
				coin.transform.position = transform.position;
			}
		}

		protected void OnDestroy() {
			if (coin) {
				coin.ReturnToPool();
			}
		}

		private void OnCoinReturnedToPool(IPoolableObject obj) {
			coin.ReturnToPoolHandler -= OnCoinReturnedToPool;
			coin = null;
		}

		Transform IPositionWithPlatform.transform {
			get { return transform; }
		}
	}
}
