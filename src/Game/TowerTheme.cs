namespace Game
{
    /// <summary>
    /// The looks of the tower; each chunk and lady is themed by one.
    /// </summary>
    public enum TowerTheme
    {
        BARBARIAN
    }
}
