using Sticky.Utils;

namespace Game
{
    /// <summary>
    /// Raised when an enemy is killed.
    /// </summary>
    public class EnemyKilledEvent : IEvent
    {
        public readonly EnemyType KilledType;

        public EnemyKilledEvent(EnemyType killedType)
        {
            KilledType = killedType;
        }
    }
}
