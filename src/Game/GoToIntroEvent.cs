using Sticky.Utils.Flow;

namespace Game
{
    /// <summary>
    /// Moves the flow to the intro.
    /// </summary>
    public class GoToIntroEvent : FlowEvent { }
}
