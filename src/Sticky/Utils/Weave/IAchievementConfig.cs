/*
 * Read-only settings of one achievement: app, ID, goal, reward, and whether lower values count as
 * better.
 */
using SerializableData = Sticky.Utils.Data.SerializableData;

namespace Sticky.Utils.Weave
{
	public interface IAchievementConfig
	{
		string AppID { get; }
		bool LowerIsBetter { get; }
		string AchievementID { get; }
		int Goal { get; }
		RewardData Reward { get; }
	}
}
