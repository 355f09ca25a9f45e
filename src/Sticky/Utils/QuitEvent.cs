using Sticky.Utils.Flow;

namespace Sticky.Utils
{
	/// <summary>
	/// Asks the flow to quit the game.
	/// </summary>
	public class QuitEvent : FlowEvent
	{
	}
}
