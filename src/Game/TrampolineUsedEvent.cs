using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised when the player bounces on a trampoline.
    /// </summary>
    public class TrampolineUsedEvent : IEvent
    {
    }
}
