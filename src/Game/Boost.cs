using System;

namespace Game
{
    /// <summary>
    /// A boost the run can activate, by its configuration.
    /// </summary>
    [Serializable]
    public class Boost
    {
        public BoostConfig BoostConfig;
    }
}
