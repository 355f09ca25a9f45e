using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised when a boost is activated.
    /// </summary>
    public class BoostActivatedEvent : IEvent
    {
        public readonly BoostType BoostType;

        public BoostActivatedEvent(BoostType boostType)
        {
            BoostType = boostType;
        }
    }
}
