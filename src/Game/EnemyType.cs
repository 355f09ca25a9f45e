namespace Game
{
    /// <summary>
    /// What hit or killed the player: an enemy's kind, a trap or the water; NONE for no enemy.
    /// </summary>
    public enum EnemyType
    {
        NONE,
        GUARD,
        GUARD_HELMET,
        CHARGER,
        CHARGER_SPIKE,
        HALBERDIER,
        BIRD,
        SPIKE_TRAP,
        WATER
    }
}
