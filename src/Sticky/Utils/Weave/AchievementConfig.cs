using System;
using UnityEngine;

namespace Sticky.Utils.Weave
{
	/// <summary>
	/// An achievement as the game configures it (ConfigDataAchievements). Achievements of one
	/// AchievementType are tiers of one another, done in AchievementTier order; "None" stands alone.
	/// An empty AppID means this game's.
	/// </summary>
	[Serializable]
	public class AchievementConfig : IAchievementConfig
	{
		[SerializeField]
		private string achievementID;
		[SerializeField]
		private string appID;
		[SerializeField]
		private SerializedString title;
		[SerializeField]
		private SerializedString description;
		[SerializeField]
		private Sprite image;
		[SerializeField]
		private int goal = 1;
		[SerializeField]
		private bool lowerIsBetter;
		[SerializeField, ConstantTag(typeof(string), typeof(AchievementTypeConstants))]
		private string achievementType = "None";
		[SerializeField]
		private int achievementTier;
		[SerializeField]
		private RewardData reward;

		public string AchievementID { get { return achievementID; } }
		public string AppID { get { return appID; } }
		public StringItem Title { get { return title == null ? null : title.value; } }
		public StringItem Description { get { return description == null ? null : description.value; } }
		public Sprite Image { get { return image; } }
		public int Goal { get { return goal; } }
		public bool LowerIsBetter { get { return lowerIsBetter; } }
		public string AchievementType { get { return achievementType; } }
		public int AchievementTier { get { return achievementTier; } }
		public RewardData Reward { get { return reward; } }
	}
}
