namespace Game
{
    /// <summary>
    /// The ladies; every name is "LADY_" and a number (LadyLibrary sorts by it).
    /// </summary>
    public enum LadyType
    {
        LADY_1,
        LADY_2,
        LADY_3
    }
}
