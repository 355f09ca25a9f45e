using Sticky.Utils.Flow;

namespace Game
{
    /// <summary>
    /// Moves the flow into a game.
    /// </summary>
    public class StartGameEvent : FlowEvent { }
}
