/*
 * When activated as a node action, marks completed achievements as seen through the service.
 */
using Sticky.Utils.NodeCore;
using Sticky.Utils.Services;

namespace Game
{
	public class ResetUnseenAchievements : Action
    {
		public override void OnActivate()
		{
            GlobalServiceLocator.Instance.Get<AchievementCompletedSeenService>().SetAchievementsSeen();
		}
    }
}
