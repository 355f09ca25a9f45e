/*
 * ScriptableObject asset holding the configured achievements, registered as a service. GetConfig
 * does a linear search and returns the first config whose ID matches, or null.
 */
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.Serialization;

namespace Sticky.Utils.Weave{
	public class ConfigDataAchievements : ScriptableObject, IService
	{
		public AchievementConfig[] AchievementsConfig { get { return achievementConfig;} }

		/// <summary>
		/// Keeps values serialized under the old field name.
		/// </summary>
		[FormerlySerializedAs("AchievementsList")]
		[SerializeField] private AchievementConfig[] achievementConfig = new AchievementConfig[0];

		public AchievementConfig GetConfig(string achievementID)
		{
			foreach(AchievementConfig config in achievementConfig)
			{
				if(config.AchievementID == achievementID)
				{
					return config;
				}
			}

			return null;
		}
	}
}
