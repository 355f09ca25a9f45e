using Sticky.Utils.Flow;

namespace Sticky.Utils
{
	/// <summary>
	/// Closes the current screen or popup of the flow.
	/// </summary>
	public class CloseEvent : FlowEvent
	{
	}
}
