using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised when the player breaks a cloud by jumping through it.
    /// </summary>
    public class CloudBrokenevent : IEvent
    {
    }
}
