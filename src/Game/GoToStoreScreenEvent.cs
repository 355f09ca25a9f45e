using Sticky.Utils.Flow;

namespace Game
{
    /// <summary>
    /// Moves the flow to the store.
    /// </summary>
    public class GoToStoreScreenEvent : FlowEvent { }
}
