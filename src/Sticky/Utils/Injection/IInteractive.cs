namespace Sticky.Utils.Injection
{
	/// <summary>
	/// An object whose interaction can be switched on and off.
	/// </summary>
	public interface IInteractive
	{
		void EnableInteraction ();
		void DisableInteraction ();
	}
}
