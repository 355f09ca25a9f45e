using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised on GlobalEvents once the player has seen the tutorial.
    /// </summary>
    public class TutorialCompletedEvent : IEvent { }
}
