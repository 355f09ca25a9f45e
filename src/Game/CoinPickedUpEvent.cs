using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised when coins are picked up.
    /// </summary>
    public class CoinPickedUpEvent : IEvent
    {
        public readonly int Amount;

        public CoinPickedUpEvent(int amount)
        {
            Amount = amount;
        }
    }
}
