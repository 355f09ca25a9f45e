namespace Sticky.Utils {
	/// <summary>
	/// A command with an Execute action and a separate Destroy call.
	/// </summary>
	public interface ICommand {
		void Execute ();

		void Destroy ();
	}
}
