namespace Game
{
    /// <summary>
    /// The kinds of boost a run can activate.
    /// </summary>
    public enum BoostType
    {
        ROCKET,
        SHIELD,
        COIN_MULTIPLIER,
        CUPID,
        COIN_BUBBLE
    }
}
