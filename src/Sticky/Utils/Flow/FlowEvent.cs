namespace Sticky.Utils.Flow
{
	/// <summary>
	/// The base of the events that a screen raises on its flow's channel to move the flow on; the type alone
	/// identifies each one.
	/// </summary>
	public abstract class FlowEvent : IEvent
	{
	}
}
