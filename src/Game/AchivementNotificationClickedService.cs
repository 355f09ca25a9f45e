using Sticky.Utils.Services;
using Sticky.Utils.Weave;

namespace Game
{
    /// <summary>
    /// Remembers the achievement whose notification was clicked, for the achievement screen it
    /// opens.
    /// </summary>
    public class AchivementNotificationClickedService : IService
    {
        public Achievement ClickedAchievement { get; private set; }

        public void AchievementNotificationClicked(Achievement achievement)
        {
            ClickedAchievement = achievement;
        }
    }
}
