/*
 * Places one lady on a platform when Spawn is called. It asks the lady library for a config,
 * instantiates that prefab as a child of this spawner and initializes it with the stored kiss
 * count. The kiss count and theme are stored on the spawner beforehand, and a theme set after
 * spawning is passed straight on to the lady.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Game {
	public class LadySpawner : Spawner, ISnappable, IPositionWithPlatform {
		private static GameObject root;
		
		[SerializeField] bool ignoreSnapping;
		
		private TowerTheme theme;
		private ThemeConfigService themeConfigService;
		private Lady spawnedLady;
		/// <summary>
		/// Defaults to 1 when SetKissesGiven is not called before Spawn.
		/// </summary>
		private int kissesGiven = 1;

		public bool IgnoreSnapping {
			get { return ignoreSnapping; }
		}

		public void SetKissesGiven(int kissesGiven) {
			this.kissesGiven = kissesGiven;
		}

		public void Spawn(int heightLevel) {
			// A second call is rejected, so one spawner never owns two ladies. A spawn that got a
			// null config leaves spawnedLady null, so it can be tried again.
			if (spawnedLady != null) {
				Logger.LogError("[Game]", this, "Trying to spawn twice with the same LadySpawner.");
				return;
			}

			if (root == null) {
				root = new GameObject();
			}
			
			LadyLibrary ladyLibrary = GlobalServiceLocator.Instance.Get<LadyLibrary>();
			LadyConfig ladyConfig = ladyLibrary.GetLadyConfig();

			if (ladyConfig != null) {
				GameObject spawnedLadyGameObject = Instantiate(ladyConfig.Prefab);
				spawnedLadyGameObject.transform.position = Vector3.zero;
				// Passing false keeps the zero position as a local one, so the lady sits on the
				// spawner.
				spawnedLadyGameObject.transform.SetParent(transform, false);
				
				spawnedLady = spawnedLadyGameObject.GetComponent<Lady>();
				spawnedLady.Initialize(ladyConfig, kissesGiven);
				// BARBARIAN is not applied at spawn, whereas SetTheme afterwards applies any
				// theme, including that one.
				if (theme != TowerTheme.BARBARIAN) {
					spawnedLady.SetTheme(theme, themeConfigService);
				}
			}
		}
		
		public void SetTheme(TowerTheme theme, ThemeConfigService themeConfigService) {
			this.theme = theme;
			this.themeConfigService = themeConfigService;
			if (spawnedLady != null) {
				spawnedLady.SetTheme(theme, themeConfigService);
			}
		}

		Transform IPositionWithPlatform.transform {
			get { return transform; }
		}
	}
}
