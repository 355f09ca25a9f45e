using Sticky.Utils.Flow;

namespace Game
{
    /// <summary>
    /// Moves the flow to the customization screen.
    /// </summary>
    public class GoToCustomizationScreenEvent : FlowEvent { }
}
