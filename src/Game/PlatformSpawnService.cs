using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The tower's chunks spawned in the run, placed from a start offset below the first platform; heights
	/// are counted in platforms from there. Scoped to the run: it spawns the chunks the level's settings
	/// give for each height, keeps them spawned some levels ahead of the height the player reached, drops
	/// those far below, and destroys them all when the run ends. A change of level mid-run goes on with
	/// the connector chunk.
	/// </summary>
	public class PlatformSpawnService : ScriptableObject, IScopedService
	{
		public float startYOffset;
		[SerializeField] int levelsAhead = 8;
		[SerializeField] int levelsBelow = 4;

		private readonly List<LevelChunk> spawnedChunks = new List<LevelChunk>();
		private GameSettingsService gameSettingsService;
		private GlobalEvents globalEvents;
		private int spawnedHeight;
		private int spawnedTransitionChunks;
		private LevelChunk lastChunk;
		private bool connectNext;

		public IEnumerable<LevelChunk> SpawnedChunks
		{
			get { return spawnedChunks; }
		}

		public bool IsRunning { get; private set; }

		public void Start()
		{
			IsRunning = true;
			gameSettingsService = GlobalServiceLocator.Instance.Get<GameSettingsService>();
			globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();
			spawnedHeight = 0;
			spawnedTransitionChunks = 0;
			lastChunk = null;
			connectNext = false;
			globalEvents.Subscribe<HeightReachedEvent>(OnHeightReachedEvent);
			gameSettingsService.LevelChangedEvent += OnLevelChangedEvent;
			SpawnUpTo(levelsAhead);
		}

		public void Stop()
		{
			IsRunning = false;
			globalEvents.Unsubscribe<HeightReachedEvent>(OnHeightReachedEvent);
			gameSettingsService.LevelChangedEvent -= OnLevelChangedEvent;
			foreach (LevelChunk chunk in spawnedChunks)
			{
				if (chunk != null)
				{
					Destroy(chunk.gameObject);
				}
			}
			spawnedChunks.Clear();
		}

		/// <summary>
		/// The platform level at this world height, e.g. y 10 with offset -4 and 3.5 between platforms is 4.
		/// </summary>
		public int GetLevelHeightFromWorldPositionY(float worldY)
		{
			float distanceBetweenPlatforms = GlobalServiceLocator.Instance.Get<GameSettingsService>().DistanceBetweenPlatforms;
			return Mathf.FloorToInt((worldY - startYOffset) / distanceBetweenPlatforms);
		}

		private void OnHeightReachedEvent(HeightReachedEvent evt)
		{
			SpawnUpTo(evt.HeightReached + levelsAhead);
			// Spawned bottom-up, so the chunks far below are the first ones.
			while (spawnedChunks.Count > 0 && ChunkTop(spawnedChunks[0]) < evt.HeightReached - levelsBelow)
			{
				Destroy(spawnedChunks[0].gameObject);
				spawnedChunks.RemoveAt(0);
			}
		}

		private void OnLevelChangedEvent()
		{
			connectNext = true;
			spawnedTransitionChunks = 0;
		}

		private void SpawnUpTo(int height)
		{
			while (spawnedHeight < height)
			{
				LevelChunk prefab;
				if (connectNext && gameSettingsService.ConnectorChunk != null)
				{
					prefab = gameSettingsService.ConnectorChunk;
				}
				else
				{
					prefab = gameSettingsService.GetChunkForHeight(spawnedHeight, spawnedTransitionChunks, lastChunk);
				}
				connectNext = false;
				if (prefab.IsTransitionChunk)
				{
					spawnedTransitionChunks++;
				}
				LevelChunk chunk = Instantiate(prefab, new Vector3(0f, spawnedHeight * gameSettingsService.DistanceBetweenPlatforms, 0f), Quaternion.identity);
				chunk.SetTheme(gameSettingsService.StartTheme);
				// Its ladies give a kiss more for each difficulty level of the height it starts at.
				chunk.SetKissesGivenByLadies(gameSettingsService.GetCurrentDifficultyLevel(spawnedHeight) + 1);
				spawnedChunks.Add(chunk);
				spawnedHeight += Mathf.Max(1, chunk.HeightLevels);
				lastChunk = prefab;
			}
		}

		private int ChunkTop(LevelChunk chunk)
		{
			return Mathf.RoundToInt(chunk.transform.position.y / gameSettingsService.DistanceBetweenPlatforms) + chunk.HeightLevels;
		}
	}
}
