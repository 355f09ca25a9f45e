using UnityEngine;

namespace Game {
	/// <summary>
	/// A level of the tower: its chunks, its start theme and the stretches of difficulty the climb goes
	/// through, each lasting some height levels.
	/// </summary>
	public class LevelSettings : ScriptableObject {
		[SerializeField] TowerTheme startTheme;
		[SerializeField] LevelChunk[] startChunks;
		[SerializeField] LevelChunk[] levelChunks;
		[SerializeField] bool testMode;
		[SerializeField] LevelChunk[] testChunks;
		[SerializeField] DifficultySetting[] difficultySettings;

		public TowerTheme StartTheme {
			get { return startTheme; }
		}

		public LevelChunk[] StartChunks {
			get { return startChunks; }
		}

		public LevelChunk[] LevelChunks {
			get { return levelChunks; }
		}

		public bool TestMode {
			get { return testMode; }
		}

		public LevelChunk[] TestChunks {
			get { return testChunks; }
		}

		public DifficultySetting GetCurrentDifficultyLevel(int currentHeight, out int difficultyLevel) {
			float progress;
			int remainingHeight;
			int requiredTransitionChunks;
			return GetCurrentDifficultyLevel(currentHeight, out difficultyLevel, out progress, out remainingHeight, out requiredTransitionChunks);
		}

		/// <summary>
		/// The stretch at this height and its index as the difficulty level, how far through it the height
		/// is (0 to 1), the height left in it, and how many stretches so far start with a transition
		/// chunk. Past the last stretch the list repeats from the one marked to repeat from, else the last
		/// one repeats.
		/// </summary>
		public DifficultySetting GetCurrentDifficultyLevel(int currentHeight, out int difficultyLevel, out float progress, out int remainingHeight, out int requiredTransitionChunks) {
			int repeatFrom = difficultySettings.Length - 1;
			for (int i = 0; i < difficultySettings.Length; i++) {
				if (difficultySettings[i].RepeatDifficultyFromHere) {
					repeatFrom = i;
					break;
				}
			}

			int start = 0;
			int index = 0;
			requiredTransitionChunks = 0;
			while (true) {
				DifficultySetting setting = difficultySettings[index];
				if (setting.SpawnTransitionChunkAtStart) {
					requiredTransitionChunks++;
				}
				int end = start + setting.DurationInHeight;
				if (currentHeight < end || setting.DurationInHeight <= 0) {
					difficultyLevel = index;
					progress = setting.DurationInHeight <= 0 ? 0f : (currentHeight - start) / (float)setting.DurationInHeight;
					remainingHeight = end - currentHeight;
					return setting;
				}
				start = end;
				index = index + 1 < difficultySettings.Length ? index + 1 : repeatFrom;
			}
		}
	}
}
