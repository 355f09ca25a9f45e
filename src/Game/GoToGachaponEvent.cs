using Sticky.Utils.Flow;

namespace Game
{
    /// <summary>
    /// Moves the flow to the gachapon.
    /// </summary>
    public class GoToGachaponEvent : FlowEvent { }
}
