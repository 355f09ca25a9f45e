namespace Game
{
    /// <summary>
    /// The kind of an item, as its config sets it.
    /// </summary>
    public enum CategoryType
    {
        CURRENCY,
        CHARACTER,
        TRAIL,
        PRINCESS,
        BOOST_PACK
    }
}
