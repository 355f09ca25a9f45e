using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Event dispatched when a Lady is kissed for feedback purposes.
    /// </summary>
    public class LadyKissedEvent : IEvent
    {
        /// <summary>
        /// Read-only so listeners cannot alter the kissed lady's type.
        /// </summary>
        public readonly LadyType Lady;

        /// <summary>
        /// Constructor
        /// </summary>
        public LadyKissedEvent(LadyType lady)
        {
            Lady = lady;
        }
    }
}
