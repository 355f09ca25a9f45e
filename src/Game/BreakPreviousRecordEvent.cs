using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised when a run beats an earlier best score of the current objective.
    /// </summary>
    public class BreakPreviousRecordEvent : IEvent
    {
    }
}
