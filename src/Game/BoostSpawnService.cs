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
    }
}
