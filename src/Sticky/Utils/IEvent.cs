namespace Sticky.Utils
{
	/// <summary>
	/// Marks a class whose objects are raised as events, on GlobalEvents or on a flow's channel.
	/// </summary>
	public interface IEvent
	{
	}
}
