using System;

namespace Game
{
    /// <summary>
    /// The kind of an item, as its config sets it; one bit a kind, so a value can test for several.
    /// </summary>
    [Flags]
    public enum CategoryType
    {
        CURRENCY = 1,
        CHARACTER = 2,
        TRAIL = 4,
        PRINCESS = 8,
        BOOST_PACK = 16
    }
}
