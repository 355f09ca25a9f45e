namespace Sticky.Utils.Injection
{
	/// <summary>
	/// A transitionable whose routines an ITransitionableManager runs.
	/// </summary>
	public interface IManagedTransitionable : ITransitionableBase
	{
	}
}
