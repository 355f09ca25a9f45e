using Sticky.Utils.Flow;

namespace Game
{
    /// <summary>
    /// Moves the flow to the results of the chosen ended tournament.
    /// </summary>
    public class GoToTourneyCompletedEvent : FlowEvent { }
}
