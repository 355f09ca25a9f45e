namespace Sticky.Utils.Weave
{
	/// <summary>
	/// An achievement as the server reports it: the player's progress toward its goal and its rewards.
	/// </summary>
	public class AchievementServerData
	{
		public readonly string AchievementID;
		public readonly string AppID;
		public readonly int Progress;
		public readonly int Goal;
		public readonly RewardWeaveItem[] Rewards;

		public AchievementServerData(string achievementID, string appID, int progress, int goal, RewardWeaveItem[] rewards)
		{
			AchievementID = achievementID;
			AppID = appID;
			Progress = progress;
			Goal = goal;
			Rewards = rewards;
		}
	}
}
