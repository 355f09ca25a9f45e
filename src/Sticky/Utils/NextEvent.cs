using Sticky.Utils.Flow;

namespace Sticky.Utils
{
	/// <summary>
	/// Moves the flow on to its next screen.
	/// </summary>
	public class NextEvent : FlowEvent
	{
	}
}
