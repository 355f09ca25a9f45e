namespace Sticky.Utils.Injection
{
	/// <summary>
	/// An object with intro and outro routines of its own.
	/// </summary>
	public interface ITransitionable : ITransitionableBase
	{
	}
}
