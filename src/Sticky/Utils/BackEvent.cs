using Sticky.Utils.Flow;

namespace Sticky.Utils
{
	/// <summary>
	/// Returns the flow to the previous screen.
	/// </summary>
	public class BackEvent : FlowEvent
	{
	}
}
