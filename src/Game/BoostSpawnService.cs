using System;
using Sticky.Utils.Services;

namespace Game
{
    /// <summary>
    /// Tells the HUD that a boost is about to spawn in the tower, so it can announce it.
    /// </summary>
    public class BoostSpawnService : IService
    {
        public event Action<BoostType> BoostPreSpawnedEvent = delegate { };

        /// <summary>
        /// Announces a boost of this type that the tower is about to show.
        /// </summary>
        public void PreSpawnBoost(BoostType boostType)
        {
            BoostPreSpawnedEvent(boostType);
        }
    }
}
