using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised by the player on a final death, one that does not respawn.
    /// </summary>
    public class PlayerDiedEvent : IEvent
    {
        public readonly EnemyType CauseOfDeath;

        public PlayerDiedEvent(EnemyType causeOfDeath)
        {
            CauseOfDeath = causeOfDeath;
        }
    }
}
