/*
 * Supplies level and spawn settings at run time by combining the GameSettings asset, numeric
 * values from the rule service and the upgrade count from the upgrades service. Rule values are
 * copied into fields at construction and again whenever the rule service reports changed rules.
 * The service tracks the current LevelSettings and raises LevelChangedEvent when it changes. Its
 * main job is choosing the next LevelChunk for a height, trying test chunks first, then transition
 * chunks, then start chunks, then chunks matched by difficulty and remaining height.
 */
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Weave;
using Sticky.Utils.ErrorHandling;
using Sticky.Utils.Services;

namespace Game {
	public class GameSettingsService : IService {
		private RuleService ruleService;
		private GameSettings gameSettings;
		private LevelSettings levelSettings;
		private UpgradesService upgradesService;
		private int maxCoinsPerPlatform;
		private float distanceBetweenPlatforms;
		private bool shouldRespawnInsteadOfDying;
		private int defaultCoinSpawnChance;
		private int slot0CoinSpawnChance;
		private int slot1CoinSpawnChance;
		private int slot2CoinSpawnChance;
		private int slot3CoinSpawnChance;
		/// <summary>
		/// Percentage points added for each purchased coin-spawn-chance upgrade.
		/// </summary>
		private int coinSpawnChanceUpgradeAmount;

		public event System.Action LevelChangedEvent;

		public GameSettingsService(RuleService ruleService,
		                           GameSettings gameSettings,
		                           UpgradesService upgradesService)
		{
			this.ruleService = ruleService;
			this.gameSettings = gameSettings;
			this.upgradesService = upgradesService;
			
			this.ruleService.RulesRetrievedEvent += OnRulesRetrievedEvent;
			CacheRuleValues();
			// levelSettings starts null, so this assigns the default level; inside the constructor
			// the event cannot have subscribers yet.
			SetLevel(DefaultLevel);
		}

		public int MaxCoinsPerPlatform {
			get { return maxCoinsPerPlatform; }
		}

		public float DistanceBetweenPlatforms {
			get { return distanceBetweenPlatforms; }
		}

		public float[] AllowedCoinXPositions {
			get {
				return gameSettings.AllowedCoinXPositions;
			}
		}

		public float[] AllowedCoinYPositions {
			get {
				return gameSettings.AllowedCoinYPositions;
			}
		}

		public float[] AllowedLadyXPositions {
			get {
				return gameSettings.AllowedLadyXPositions;
			}
		}

		public float[] AllowedLadyYPositions {
			get {
				return gameSettings.AllowedLadyYPositions;
			}
		}

		public float[] AllowedEnemyXPositions {
			get {
				return gameSettings.AllowedEnemyXPositions;
			}
		}

		public float[] AllowedEnemyYPositions {
			get {
				return gameSettings.AllowedEnemyYPositions;
			}
		}

		public float[] AllowedFlyingEnemyXPositions {
			get {
				return gameSettings.AllowedFlyingEnemyXPositions;
			}
		}

		public float[] AllowedFlyingEnemyYPositions {
			get {
				return gameSettings.AllowedFlyingEnemyYPositions;
			}
		}

		public bool ShouldRespawnInsteadOfDying {
			get { return shouldRespawnInsteadOfDying; }
		}

		public LevelSettings DefaultLevel {
			get {
				return gameSettings.DefaultLevel;
			}
		}

		public LevelSettings CurrentLevelSettings {
			get {
				return levelSettings;
			}
		}

		public LevelChunk ConnectorChunk {
			get { return gameSettings.ConnectorChunk; }
		}

		/// <summary>
		/// Reads from the current level, so it requires a level to be set.
		/// </summary>
		public TowerTheme StartTheme {
			get { return levelSettings.StartTheme; }
		}

		/// <summary>
		/// Linear search by exact name. The first matching entry wins, and null, empty or unknown
		/// names give null.
		/// </summary>
		public LevelSettings GetLevelSettings(string levelName) {
			if (string.IsNullOrEmpty(levelName)) {
				return null;
			}
			foreach (GameSettings.LevelSettingsConfig levelSettingsConfig in gameSettings.LevelSettings) {
				if (levelSettingsConfig.LevelName == levelName) {
					return levelSettingsConfig.LevelSettings;
				}
			}
			return null;
		}

		/// <summary>
		/// Setting the same level again does nothing, so LevelChangedEvent fires only on a real
		/// change, including a change to null.
		/// </summary>
		public void SetLevel(LevelSettings levelSettings) {
			if (this.levelSettings != levelSettings) {
				this.levelSettings = levelSettings;
				if (LevelChangedEvent != null) {
					LevelChangedEvent();
				}
			}
		}

		public void SetShouldRespawnInsteadOfDying(bool shouldRespawnInsteadOfDying) {
			this.shouldRespawnInsteadOfDying = shouldRespawnInsteadOfDying;
		}

		/// <summary>
		/// For example, slot 2 with slot2CoinSpawnChance 20, two upgrades and an upgrade amount of
		/// 5 gives 20 + 2 * 5 = 30. The result is not clamped to 100.
		/// </summary>
		public int GetCoinSpawnChance(int tournamentSlot) {
			int spawnChance = -1;
			
			// Slots 0 to 3 each have their own rule, and any other slot uses the default chance.
			switch (tournamentSlot) {
				case 0:
					spawnChance = slot0CoinSpawnChance;
					break;
				case 1:
					spawnChance = slot1CoinSpawnChance;
					break;
				case 2:
					spawnChance = slot2CoinSpawnChance;
					break;
				case 3:
					spawnChance = slot3CoinSpawnChance;
					break;
				default:
					spawnChance = defaultCoinSpawnChance;
					break;
			}
			
			int coinSpawnChanceUpgradeBonus = upgradesService.GetUpgradeCountForCoinSpawnChance() * coinSpawnChanceUpgradeAmount;
			spawnChance += coinSpawnChanceUpgradeBonus;

			return spawnChance;
		}

		/// <summary>
		/// The returned DifficultySetting is discarded; the level comes back through the out
		/// parameter.
		/// </summary>
		public int GetCurrentDifficultyLevel(int currentHeight) {
			int ignored = 0;
			levelSettings.GetCurrentDifficultyLevel(currentHeight, out ignored);
			return ignored;
		}

		/// <summary>
		/// currentHeight is in platform height levels. ignoreChunk is skipped among start chunks
		/// and difficulty chunks but is returned as a last resort.
		/// </summary>
		public LevelChunk GetChunkForHeight(int currentHeight, int spawnedTransitionChunks, LevelChunk ignoreChunk = null) {
			// Test mode bypasses every other rule and returns a uniformly random test chunk.
			if (levelSettings.TestMode) {
				return levelSettings.TestChunks[Random.Range(0, levelSettings.TestChunks.Length)];
			}

			int requiredTransitionChunks;
			float difficultyProgress;
			int remainingHeightInDifficulty;
			int currentDifficultyLevel = 0;
			DifficultySetting difficultySetting = levelSettings.GetCurrentDifficultyLevel(currentHeight,
			                                                                              out currentDifficultyLevel,
			                                                                              out difficultyProgress,
			                                                                              out remainingHeightInDifficulty,
			                                                                              out requiredTransitionChunks);

			// The index comes from requiredTransitionChunks, counted from 1. With 2 required and 3
			// in the list it is index 1; with 5 required and 3 in the list it wraps to (5 - 1) % 3
			// = 1.
			if (spawnedTransitionChunks < requiredTransitionChunks &&
				gameSettings.TransitionChunks != null && gameSettings.TransitionChunks.Length > 0) {
				if (gameSettings.TransitionChunks.Length >= requiredTransitionChunks) {
					return gameSettings.TransitionChunks[requiredTransitionChunks-1];
				} else {
					return gameSettings.TransitionChunks[(requiredTransitionChunks-1)%gameSettings.TransitionChunks.Length];
				}
			}

			// If the level has no difficulty chunks, the height is reduced by the total
			// start-chunk height until it falls inside the start chunks, so they repeat in a loop.
			// With start chunks of heights 3 and 4 (total 7), height 16 becomes 9 and then 2,
			// which gives the first chunk.
			bool hasNoDifficultyChunks = levelSettings.LevelChunks == null || levelSettings.LevelChunks.Length == 0;
			int totalPredefinedChunkHeight = GetTotalPredefinedChunkHeight();
			LevelChunk predefinedChunk = GetPredefinedChunkForHeight(currentHeight, ignoreChunk);
			if (hasNoDifficultyChunks && predefinedChunk == null) {
				while (hasNoDifficultyChunks && predefinedChunk == null) {
					currentHeight -= totalPredefinedChunkHeight;
					predefinedChunk = GetPredefinedChunkForHeight(currentHeight, ignoreChunk);
					// Below zero no start chunk can match, for instance when the only one covering
					// the height is ignoreChunk. The loop then ends on the first start chunk.
					if (currentHeight < 0) {
						predefinedChunk = levelSettings.StartChunks[0];
						Logger.LogError("[Game]", this, "Could not find any valid predefined chunk for level " + levelSettings.name + ", return index 0.");
					}
				}
			}
			// Even when difficulty chunks exist, start chunks take precedence at the heights they
			// cover.
			if (predefinedChunk != null) {
				return predefinedChunk;
			}

			// During the first DurationEasierFactor share of the current entry, the target drops
			// by DifficultyLevelsEasier but never below 0. With level 4, factor 0.25, progress 0.1
			// and 2 easier levels the target is 2; at progress 0.5 it stays 4.
			int difficultyLevel = 0;
			if (difficultySetting.DurationEasierFactor > difficultyProgress) {
				difficultyLevel = difficultySetting.DifficultyLevelsEasier;
			}
			int targetDifficulty = Mathf.RoundToInt(Mathf.Clamp(currentDifficultyLevel - difficultyLevel, 0, int.MaxValue));

			List<LevelChunk> possibleNext = new List<LevelChunk>();

			// The allowed difficulty gap widens by 1 per pass until at least 5 candidates are
			// collected. Each pass rescans all chunks and adds earlier matches again, so closer
			// difficulties appear more often in the random pick. With target 3, a chunk of
			// difficulty 3 is added on every pass, and one of difficulty 5 only from the third
			// pass on.
			int difficultyRange = 0;
			while (possibleNext.Count < 5) {
				foreach (LevelChunk chunk in levelSettings.LevelChunks) {
					if (chunk == ignoreChunk) {
						continue;
					}
					if (Mathf.Abs(chunk.Difficulty - targetDifficulty) <= difficultyRange) {
						possibleNext.Add(chunk);
					}
				}
				difficultyRange += 1;
				// After 100 passes, the code logs and returns ignoreChunk if one was given;
				// otherwise it carries on with the candidates found so far.
				if (difficultyRange >= 100) {
					Logger.LogError("[Game]", this, "Could not find possible next level chunk for current height " + currentHeight +
					                " targetDifficulty " + targetDifficulty + (ignoreChunk != null ? " with ignore chunk " + ignoreChunk + ", returning ignore chunk" : ""));
					if (ignoreChunk != null) {
						return ignoreChunk;
					} else {
						break;
					}
				}
			}
			// Both values are in height levels. Candidates are sorted into buckets by how they fit
			// the height left in the current difficulty entry, walking the list from its end.
			int heightOffset = 5;
			int heightDifference = 2;
			List<LevelChunk> sameChunkHeight = new List<LevelChunk>();
			List<LevelChunk> increaseChunkHeight = new List<LevelChunk>();
			List<LevelChunk> slightlyNearerChunkLevels = new List<LevelChunk>();
			for (int i = possibleNext.Count - 1; i >= 0; i--) {
				LevelChunk possible = possibleNext[i];
				// If exactly heightOffset levels remain, every candidate goes into the first
				// bucket.
				if (remainingHeightInDifficulty - heightOffset == 0) {
					sameChunkHeight.Add(possible);
					continue;
				}
				// Otherwise a chunk shorter than the remaining height minus the offset fits with
				// room to spare. With 12 remaining and an offset of 5, chunks under 7 levels
				// qualify.
				if (sameChunkHeight.Count == 0 && remainingHeightInDifficulty - heightOffset > possible.HeightLevels) {
					increaseChunkHeight.Add(possible);
					continue;
				}
				// The last bucket is filled only while both earlier buckets are still empty, and
				// it keeps chunks at most 2 levels taller than either reference height. With 12
				// remaining, chunks of 7 to 14 levels qualify.
				if (sameChunkHeight.Count == 0 && increaseChunkHeight.Count == 0) {
					int heightA = possible.HeightLevels - remainingHeightInDifficulty;
					int heightB = possible.HeightLevels - (remainingHeightInDifficulty - heightOffset);
					if (heightA <= heightDifference || heightB <= heightDifference) {
						slightlyNearerChunkLevels.Add(possible);
					}
				}
			}
			
			// Buckets are tried in order of preference; if all are empty, any candidate is picked
			// at random.
			if (sameChunkHeight.Count > 0) {
				return sameChunkHeight[Random.Range(0, sameChunkHeight.Count)];
			} else if (increaseChunkHeight.Count > 0) {
				return increaseChunkHeight[Random.Range(0, increaseChunkHeight.Count)];
			} else if (slightlyNearerChunkLevels.Count > 0) {
				return slightlyNearerChunkLevels[Random.Range(0, slightlyNearerChunkLevels.Count)];
			} else {
				return possibleNext[Random.Range(0, possibleNext.Count)];
			}
		}

		/// <summary>
		/// Refreshes the cached values only when the rules changed.
		/// </summary>
		private void OnRulesRetrievedEvent(bool success, bool rulesChanged, RequestError error) {
			if (rulesChanged) {
				CacheRuleValues();
			}
		}

		/// <summary>
		/// Copies rule values into fields so that the getters need no rule lookups. It runs at
		/// construction and after every rule change.
		/// </summary>
		private void CacheRuleValues() {
			maxCoinsPerPlatform = ruleService.GetIntRule("maxCoinsPerPlatform", 0).Value;
			defaultCoinSpawnChance = ruleService.GetIntRule("defaultCoinSpawnChance", 0).Value;
			slot0CoinSpawnChance = ruleService.GetIntRule("slot0CoinSpawnChance", 0).Value;
			slot1CoinSpawnChance = ruleService.GetIntRule("slot1CoinSpawnChance", 0).Value;
			slot2CoinSpawnChance = ruleService.GetIntRule("slot2CoinSpawnChance", 0).Value;
			slot3CoinSpawnChance = ruleService.GetIntRule("slot3CoinSpawnChance", 0).Value;
			coinSpawnChanceUpgradeAmount = ruleService.GetIntRule("coinSpawnChanceUpgradeAmount", 0).Value;
			distanceBetweenPlatforms = ruleService.GetFloatRule("distanceBetweenPlatforms", 0).Value;
		}

		/// <summary>
		/// If the passed in currentHeight is at least the total height of all Start Chunks, returns null.
		/// </summary>
		private LevelChunk GetPredefinedChunkForHeight(int currentHeight, LevelChunk ignoreChunk = null) {
			// Accumulates start-chunk heights and returns the first chunk whose top lies above
			// currentHeight. With heights 3 and 4, heights 0 to 2 give the first chunk and 3 to 6
			// the second. If that chunk is ignoreChunk, a later chunk is returned instead.
			int predefinedHeightLevels = 0;
			foreach (LevelChunk chunk in levelSettings.StartChunks) {
				predefinedHeightLevels += chunk.HeightLevels;
				if (chunk != ignoreChunk && predefinedHeightLevels > currentHeight) {
					return chunk;
				}
			}
			return null;
		}

		/// <summary>
		/// This sum is the step by which GetChunkForHeight lowers the height when looping over the
		/// start chunks.
		/// </summary>
		private int GetTotalPredefinedChunkHeight() {
			int predefinedHeightLevels = 0;
			foreach (LevelChunk chunk in levelSettings.StartChunks) {
				predefinedHeightLevels += chunk.HeightLevels;
			}
			return predefinedHeightLevels;
		}
	}
}
