using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised when a breakable platform breaks.
    /// </summary>
    public class PlatformBrokenevent : IEvent
    {
    }
}
