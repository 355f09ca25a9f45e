/*
 * IAchievementConfig built from server-side achievement fields, with values that can only be set
 * in the constructor.
 */
namespace Sticky.Utils.Weave{
	public class WeaveServerAchievementConfig : IAchievementConfig
	{
		public string AchievementID { get; private set; }
		public int Goal { get; private set; }
		public string AppID { get; private set; }
		public bool LowerIsBetter { get; private set; }
		public RewardData Reward { get; private set; }

		public WeaveServerAchievementConfig(string achievementID, int goal, string appID, bool lowerIsBetter,
			string rewardItem, int rewardItemQuantity, string rewardAppID)
		{
			this.AchievementID = achievementID;
			this.Goal = goal;
			this.AppID = appID;
			this.LowerIsBetter = lowerIsBetter;

			// With no reward item, Reward stays null and the quantity and reward app ID are
			// ignored, so readers must handle a config without a reward.
			if (!string.IsNullOrEmpty(rewardItem))
			{
                WeaveItem weaveItem = new WeaveItem(rewardItem, rewardItemQuantity);
                this.Reward = new RewardData(new WeaveItem[] { weaveItem }, rewardAppID);
			}
		}
	}

}
