namespace Sticky.Utils.Injection
{
	/// <summary>
	/// A transitionable that also lists the managed transitionables that have intro or outro
	/// routines.
	/// </summary>
	public interface ITransitionableManager : ITransitionable, ITransitionableBase
	{

		IManagedTransitionable [] GetTransitionablesWithIntroRoutine ();
		IManagedTransitionable [] GetTransitionablesWithOutroRoutine ();
	}

}
