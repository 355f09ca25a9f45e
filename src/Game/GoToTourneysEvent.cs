using Sticky.Utils.Flow;

namespace Game
{
    /// <summary>
    /// Moves the flow to the tournaments overview.
    /// </summary>
    public class GoToTourneysEvent : FlowEvent { }
}
