using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised when a run ends: the time played, whether the player died, and whether the player quits or restarts.
    /// </summary>
    public class GameEndedEvent : IEvent
    {
        public readonly float TimePlayed;
        public readonly bool PlayerDied;
        public readonly bool QuitsGame;
        public readonly bool RestartsGame;

        public GameEndedEvent(float timePlayed, bool playerDied, bool quitsGame, bool restartsGame)
        {
            TimePlayed = timePlayed;
            PlayerDied = playerDied;
            QuitsGame = quitsGame;
            RestartsGame = restartsGame;
        }
    }
}
