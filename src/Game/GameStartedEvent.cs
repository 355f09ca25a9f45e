using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised by the game service when a run starts.
    /// </summary>
    public class GameStartedEvent : IEvent
    {
    }
}
