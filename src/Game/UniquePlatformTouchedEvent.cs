using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised by the player the first time it touches a platform.
    /// </summary>
    public class UniquePlatformTouchedEvent : IEvent
    {
    }
}
