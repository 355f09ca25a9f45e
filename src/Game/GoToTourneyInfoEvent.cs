using Sticky.Utils.Flow;

namespace Game
{
    /// <summary>
    /// Moves the flow to the info screen of the chosen tournament.
    /// </summary>
    public class GoToTourneyInfoEvent : FlowEvent { }
}
