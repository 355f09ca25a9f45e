using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised by the game service when the run's objective is reached and celebrated.
    /// </summary>
    public class GoalReachedEvent : IEvent
    {
    }
}
