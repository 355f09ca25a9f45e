using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised by the player on every jump it makes.
    /// </summary>
    public class PlayerJumpedEvent : IEvent
    {
    }
}
