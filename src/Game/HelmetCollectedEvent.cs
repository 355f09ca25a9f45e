using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised when the player collects a helmet knocked off an enemy.
    /// </summary>
    public class HelmetCollectedEvent : IEvent
    {
    }
}
