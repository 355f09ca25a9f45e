namespace Game
{
    /// <summary>
    /// How rare an item is, from the most common up.
    /// </summary>
    public enum RarityType
    {
        COMMON,
        UNCOMMON,
        RARE,
        EPIC
    }
}
