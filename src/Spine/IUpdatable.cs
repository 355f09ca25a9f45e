/*
 * Declares one parameterless Update method that implementers run for themselves.
 */
namespace Spine {
	public interface IUpdatable {
		void Update ();
	}
}
