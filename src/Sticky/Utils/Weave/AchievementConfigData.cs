namespace Sticky.Utils.Weave
{
	/// <summary>
	/// An achievement's configuration as a lookup hands it back (AchievementService.GetAchievementHandler).
	/// </summary>
	public class AchievementConfigData
	{
	}
}
