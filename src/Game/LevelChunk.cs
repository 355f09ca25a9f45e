/*
 * Represents a placed piece of the tower. It groups its child platforms into horizontal layers by
 * local height and assigns each child that carries a platform position to the nearest layer below
 * it. Those layers are then used to space platforms, cap spawners, set themes and spawn ladies.
 * Awake moves the layers to the configured spacing and destroys surplus coin and lady spawners,
 * and Start makes the remaining lady spawners spawn. HeightLevels, the layer count, serves as the
 * chunk's height in GameSettingsService.
 */
using System;
using System.Collections.Generic;
using Game;
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game {
	public class LevelChunk : MonoBehaviour {
		/// <summary>
		/// Caches the layer list in play mode; the platformLayers property fills it on first use.
		/// </summary>
		private List<PlatformLayer> _platformLayers;
		[SerializeField] int difficulty;
		[SerializeField] bool isTransitionChunk;
		[SerializeField] bool disableCoinSnap;
		[SerializeField] bool disableLadiesSnap;
		[SerializeField] bool disableEnemySnap;

		/// <summary>
		/// Outside play mode the layers are rebuilt on every read and never cached; in play mode
		/// they are built once.
		/// </summary>
		private List<PlatformLayer> platformLayers {
			get {
				if (!Application.isPlaying) {
					bool success = false;
					return GetDiscretePlatformsLayers(out success);
				}

				if (_platformLayers == null) {
					bool success = false;
					_platformLayers = GetDiscretePlatformsLayers(out success);
				}
				return _platformLayers;
			}
		}

		/// <summary>
		/// There is one height level per platform layer, and in edit mode each read rebuilds the
		/// layers.
		/// </summary>
		public int HeightLevels {
			get { return platformLayers.Count; }
		}

		public int Difficulty {
			get { return difficulty; }
			set { }
		}

		public bool IsTransitionChunk {
			get { return isTransitionChunk; }
		}

		public void SetKissesGivenByLadies(int kissesGiven) {
			foreach (PlatformLayer platformLayer in platformLayers) {
				platformLayer.SetKissesGivenByLadies(kissesGiven);
			}
		}

		/// <summary>
		/// A layer takes a sprite's theme when its average world Y lies between that sprite's
		/// bottom and top connectors, inclusive. If several sprites span it, the last one
		/// enumerated wins, and layers under no sprite keep their theme.
		/// </summary>
		public void SetThemeByBackground(IEnumerable<TowerSprite> instantiatedSprites) {
			ThemeConfigService themeConfigService = GlobalServiceLocator.Instance.Get<ThemeConfigService>();
			List<PlatformLayer> layers = platformLayers;
			foreach (PlatformLayer layer in layers) {
				foreach (TowerSprite towerSprite in instantiatedSprites) {
					Vector3 bottomConnectorPosition = towerSprite.TopConnector.position;
					if (bottomConnectorPosition.y >= layer.AverageWorldPlatformY) {
						if (towerSprite.BottomConnector.position.y <= layer.AverageWorldPlatformY) {
							layer.SetTheme(towerSprite.TowerTheme, themeConfigService);
						}
					}
				}
			}
		}

		public void SetTheme(TowerTheme theme) {
			ThemeConfigService themeConfigService = GlobalServiceLocator.Instance.Get<ThemeConfigService>();
			List<PlatformLayer> layers = platformLayers;
			foreach (PlatformLayer layer in layers) {
				layer.SetTheme(theme, themeConfigService);
			}
		}

		/// <summary>
		/// The layers are moved before spawners are limited. DestroyImmediate here removes the
		/// surplus spawners before any of them reaches Start.
		/// </summary>
		public void Awake() {
			GameSettingsService gameSettingsService = GlobalServiceLocator.Instance.Get<GameSettingsService>();
			PlatformSpawnService platformSpawnService = GlobalServiceLocator.Instance.Get<PlatformSpawnService>();

			List<PlatformLayer> layers = platformLayers;
			SetPlatformsToCorrectHeight(layers, gameSettingsService.DistanceBetweenPlatforms, platformSpawnService.startYOffset);

			LimitElementSpawns<CoinSpawner>(layers, gameSettingsService.MaxCoinsPerPlatform);
			// At most one lady spawner per layer survives, unless more are forced.
			LimitElementSpawns<LadySpawner>(layers, 1);
		}

		/// <summary>
		/// Running in Start means it sees the layers already moved and trimmed in Awake.
		/// </summary>
		protected void Start() {
			SpawnLadies(platformLayers);
		}

		private void SpawnLadies(List<PlatformLayer> layers) {
			PlatformSpawnService platformSpawnService = GlobalServiceLocator.Instance.Get<PlatformSpawnService>();
			foreach (PlatformLayer layer in layers) {
				int heightLevel = platformSpawnService.GetLevelHeightFromWorldPositionY(layer.AverageWorldPlatformY);
				foreach (IPositionWithPlatform element in layer.PositionedElements) {
					LadySpawner ladySpawner = element as LadySpawner;
					if (ladySpawner != null) {
						ladySpawner.Spawn(heightLevel);
					}
				}
			}
		}

		/// <summary>
		/// Forced spawners are counted first and always kept. Optional ones are then kept until the
		/// count reaches maxElementsPerLayer, and the rest are destroyed. With a maximum of 2, one
		/// forced and three optional spawners, the forced one and one optional one remain.
		/// minElementsPerLayer only logs an error, and both calls here leave it at 0.
		/// </summary>
		private void LimitElementSpawns<T>(List<PlatformLayer> layers, int maxElementsPerLayer, int minElementsPerLayer = 0) where T : Spawner {
			for (int i = 0; i < layers.Count; i++) {
				PlatformLayer layer = layers[i];
				int count = 0;
				
				for (int j = layer.PositionedElements.Count - 1; j >= 0; j--) {
					IPositionWithPlatform positionedElement = layer.PositionedElements[j];
					T element = positionedElement as T;
					if (element != null && element.ForceSpawn) {
						count++;
					}
				}
				
				// Walking backwards keeps indices valid while RemoveAt shrinks the list, and it
				// means the optional spawners at the end of the list are kept first.
				for (int j = layer.PositionedElements.Count - 1; j >= 0; j--) {
					IPositionWithPlatform positionedElement = layer.PositionedElements[j];
					T element = positionedElement as T;
					if (element != null) {
						if (element.ForceSpawn) {
							continue;
						}
						if (count >= maxElementsPerLayer) {
							// DestroyImmediate removes the object at once, so it never reaches its
							// own Start and spawns nothing.
							DestroyImmediate(element.gameObject);
							layer.PositionedElements.RemoveAt(j);
						} else {
							count++;
						}
					}
				}

				if (count < minElementsPerLayer) {
					Logger.LogError("[Game]", this, "Not enough " + typeof(T).Name + " on layer " + i + " of chunk " + gameObject.name);
				}
			}
		}
		
		/// <summary>
		/// Layer i gets i times the spacing as its first argument, so a spacing of 2.5 gives 0, 2.5
		/// and 5 for the first three layers.
		/// </summary>
		private void SetPlatformsToCorrectHeight(List<PlatformLayer> layers, float distanceBetweenPlatforms, float startOffset) {
			for (int i = 0; i < layers.Count; i++) {
				PlatformLayer layer = layers[i];
				layer.MoveTo(i * distanceBetweenPlatforms, distanceBetweenPlatforms, startOffset);
			}
		}
	
		/// <summary>
		/// Each platform joins the first layer whose AverageLocalPlatformY is within 0.5 of its
		/// local Y, or else starts a new layer, so the grouping depends on child order. The layers
		/// are then sorted from bottom to top.
		/// </summary>
		private List<PlatformLayer> GetDiscretePlatformsLayers(out bool success) {
			success = true;
			PlatformElement[] platforms = GetComponentsInChildren<PlatformElement>();
			float tolerance = 0.5f;

			List<PlatformLayer> layers = new List<PlatformLayer>();

			foreach (PlatformElement platform in platforms) {
				bool addedToExisting = false;
				foreach (PlatformLayer existingLayer in layers) {
					if (Mathf.Abs(existingLayer.AverageLocalPlatformY - platform.transform.localPosition.y) <= tolerance) {
						addedToExisting = true;
						existingLayer.Platforms.Add(platform);
						break;
					}
				}
				
				if (!addedToExisting) {
					PlatformLayer platformLayer = new PlatformLayer();
					platformLayer.Platforms.Add(platform);
					layers.Add(platformLayer);
				}
			}

			layers.Sort((x, y) => x.AverageLocalPlatformY.CompareTo(y.AverageLocalPlatformY)); 

			// Inactive children are included. Each element goes to the layer closest below it in
			// local Y; an element level with or below every layer gets none, is logged and sets
			// success to false.
			IPositionWithPlatform[] positionedElements = GetComponentsInChildren<IPositionWithPlatform>(true);
			foreach (IPositionWithPlatform pe in positionedElements) {
				PlatformLayer closestLayer = null;
				float closestDistance = float.MaxValue;
				foreach (PlatformLayer layer in layers) {
					float distance = pe.transform.localPosition.y - layer.AverageLocalPlatformY;
					if (distance > 0 && distance < closestDistance) {
						closestDistance = distance;
						closestLayer = layer;
					}
				}

				if (closestLayer == null) {
					Logger.LogError("Could not find a closestLayer for element " + pe.transform.GetFullHierarchyName() +
						" in chunk " + transform.GetFullHierarchyName() + ", does it not have a platform underneath it?");
					success = false;
				} else {
					closestLayer.PositionedElements.Add(pe);
				}
			}
			
			return layers;
		}
	}
}
