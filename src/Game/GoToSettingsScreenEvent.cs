using Sticky.Utils.Flow;

namespace Game
{
    /// <summary>
    /// Moves the flow to the settings screen.
    /// </summary>
    public class GoToSettingsScreenEvent : FlowEvent { }
}
