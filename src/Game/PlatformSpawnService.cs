using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The tower's chunks spawned in the run, placed from a start offset below the first platform; heights
	/// are counted in platforms from there.
	/// </summary>
	public class PlatformSpawnService : ScriptableObject, IService
	{
		public float startYOffset;

		private readonly List<LevelChunk> spawnedChunks = new List<LevelChunk>();

		public IEnumerable<LevelChunk> SpawnedChunks
		{
			get { return spawnedChunks; }
		}

		/// <summary>
		/// The platform level at this world height, e.g. y 10 with offset -4 and 3.5 between platforms is 4.
		/// </summary>
		public int GetLevelHeightFromWorldPositionY(float worldY)
		{
			float distanceBetweenPlatforms = GlobalServiceLocator.Instance.Get<GameSettingsService>().DistanceBetweenPlatforms;
			return Mathf.FloorToInt((worldY - startYOffset) / distanceBetweenPlatforms);
		}
	}
}
