using Sticky.Utils.Flow;

namespace Game
{
    /// <summary>
    /// Moves the flow to the achievement screen.
    /// </summary>
    public class GoToAchievementScreenEvent : FlowEvent { }
}
