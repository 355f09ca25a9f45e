using Sticky.Utils.Services;

namespace Sticky.Utils.ERA
{
	/// <summary>
	/// Tells whether the player profile page runs on its own, as the whole app, rather than inside
	/// the game's social flow; whoever starts it that way sets IsRunning. False by default.
	/// </summary>
	public class PlayerProfilePageRunningService : IService
	{
		public bool IsRunning { get; set; }
	}
}
