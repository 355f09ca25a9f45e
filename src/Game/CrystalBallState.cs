namespace Game
{
    /// <summary>
    /// What the gachapon's crystal ball shows: nothing decided yet, a win or a loss.
    /// </summary>
    public enum CrystalBallState
    {
        UNDEFINED,
        WIN,
        LOSE
    }
}
