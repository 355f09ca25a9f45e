using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised by the player each time it reaches a platform higher than any before in the run.
    /// </summary>
    public class HeightReachedEvent : IEvent
    {
        public readonly int HeightReached;

        public HeightReachedEvent(int heightReached)
        {
            HeightReached = heightReached;
        }
    }
}
