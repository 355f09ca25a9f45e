/*
 * A ScriptableObject asset holding the designer-set layout data. It stores allowed X and Y
 * coordinates for coins, ladies, ground enemies and flying enemies, a list of named levels, a
 * default level, transition chunks and a connector chunk. Each property returns its stored field,
 * except level entries, which load their LevelSettings by resource path only when read.
 */
using UnityEngine;
using Sticky.Utils;

namespace Game {
	public class GameSettings : ScriptableObject {
		[System.Serializable]
		public class LevelSettingsConfig {
			[SerializeField] string levelName;
			[WeakResource(typeof(LevelSettings))]
			[SerializeField] string levelSettingsResource;
			
			public string LevelName {
				get { return levelName; }
			}

			public LevelSettings LevelSettings {
				get {
					return levelSettingsResource.Load<LevelSettings>();
				}
			}
		}
		
		[SerializeField] float[] allowedCoinXPositions;
		[SerializeField] float[] allowedCoinYPositions;
		[SerializeField] float[] allowedEnemyXPositions;
		[SerializeField] float[] allowedLadyXPositions;
		[SerializeField] float[] allowedLadyYPositions;
		[SerializeField] float[] allowedEnemyYPositions;
		[SerializeField] float[] allowedFlyingEnemyXPositions;
		[SerializeField] float[] allowedFlyingEnemyYPositions;

		[Header("Levels")]
		[SerializeField] LevelSettingsConfig[] levelSettingsConfig;
		[SerializeField] LevelSettings defaultLevel;
		/// <summary>
		/// GameSettingsService indexes this list by the number of transition chunks a difficulty
		/// step requires, wrapping when the list is shorter than that number.
		/// </summary>
		[SerializeField] LevelChunk[] transitionChunks;
		[SerializeField] LevelChunk connectorChunk;

		/// <summary>
		/// The array getters hand out the stored arrays themselves, so a change to an element is
		/// seen by every other reader.
		/// </summary>
		public float[] AllowedCoinXPositions {
			get { return allowedCoinXPositions; }
		}

		public float[] AllowedCoinYPositions {
			get { return allowedCoinYPositions; }
		}

		public float[] AllowedEnemyXPositions {
			get { return allowedEnemyXPositions; }
		}

		public float[] AllowedLadyXPositions {
			get { return allowedLadyXPositions; }
		}

		public float[] AllowedLadyYPositions {
			get { return allowedLadyYPositions; }
		}

		public float[] AllowedEnemyYPositions {
			get { return allowedEnemyYPositions; }
		}

		public float[] AllowedFlyingEnemyXPositions {
			get { return allowedFlyingEnemyXPositions; }
		}

		public float[] AllowedFlyingEnemyYPositions {
			get { return allowedFlyingEnemyYPositions; }
		}

		public LevelSettingsConfig[] LevelSettings {
			get { return levelSettingsConfig; }
		}

		public LevelSettings DefaultLevel {
			get {
				return defaultLevel;
			}
		}

		public LevelChunk[] TransitionChunks {
			get {
				return transitionChunks;
			}
		}

		public LevelChunk ConnectorChunk {
			get {
				return connectorChunk;
			}
		}
	}
}
