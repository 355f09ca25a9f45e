// Part of the stand-in for the Spine runtime: an event that an animation's timeline fires (none fire here).
namespace Spine {
	public class Event {
	}
}
