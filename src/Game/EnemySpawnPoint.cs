/*
 * In Awake, picks one enemy type from the serialized list by weighted random choice. It then
 * instantiates that type's prefab from the enemy library as a child placed at this point.
 */
using System;
using UnityEngine;
using Sticky.Utils.Services;
using Sticky.Utils;

namespace Game {
	public class EnemySpawnPoint : Spawner, ISnappable, IPositionWithPlatform {
		[SerializeField] bool isFlying;
		[SerializeField] bool ignoreSnapping;
		[SerializeField] WeightedSpawnChance[] spawnChances;
		
		public bool IsFlying {
			get { return isFlying; }
		}

		public bool IgnoreSnapping {
			get { return ignoreSnapping; }
		}

		protected void Awake() {
			int totalChance = 0;
			foreach (WeightedSpawnChance spawnChance in spawnChances) {
				totalChance += spawnChance.Weight;
			}
			// Cumulative weights form bands from sum up to sum + weight, excluding the top. With
			// weights 1 and 3, a roll of 0 picks the first entry and rolls 1 to 3 pick the second.
			// Entries with weight 0 are never picked, and an empty list spawns nothing.
			int randomNumber = UnityEngine.Random.Range(0, totalChance);
			int sum = 0;
			for (int i = 0; i < spawnChances.Length; i++) {
				WeightedSpawnChance spawnChance = spawnChances[i];
				if (sum <= randomNumber && sum + spawnChance.Weight > randomNumber) {
					SpawnEnemy(spawnChance.EnemyType);
					break;
				}
				sum += spawnChance.Weight;
			}
		}

		private void SpawnEnemy(EnemyType enemyType) {
			EnemyLibrary enemyLibrary = GlobalServiceLocator.Instance.Get<EnemyLibrary>();
			GameObject prefab = enemyLibrary.GetPrefab(enemyType);
			GameObject enemy = Instantiate(prefab, transform);
			// Resetting the local position puts the enemy exactly on the spawn point, whatever
			// position the prefab was saved with.
			enemy.transform.localPosition = Vector3.zero;
		}

		Transform IPositionWithPlatform.transform {
			get { return transform; }
		}
		
		[Serializable]
		private class WeightedSpawnChance {
			[SerializeField] EnemyType enemyType = EnemyType.GUARD;
			[SerializeField] int weight = 1;
			
			public EnemyType EnemyType {
				get { return enemyType; }
			}

			public int Weight {
				get { return weight; }
			}
		}
	}
}
