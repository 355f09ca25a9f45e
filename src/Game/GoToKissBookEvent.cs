using Sticky.Utils.Flow;

namespace Game
{
    /// <summary>
    /// Moves the flow to the kiss book.
    /// </summary>
    public class GoToKissBookEvent : FlowEvent { }
}
