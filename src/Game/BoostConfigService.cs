using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The boosts of the game, loaded from Resources.
    /// </summary>
    public class BoostConfigService : ScriptableObject, IService
    {
        [SerializeField]
        private List<Boost> boosts = new List<Boost>();

        public IEnumerable<Boost> Boosts
        {
            get { return boosts; }
        }

        /// <summary>
        /// The boost of this type; null when none is configured.
        /// </summary>
        public Boost GetBoostWithBoostType(BoostType type)
        {
            return boosts.Find(b => b.BoostConfig.BoostType == type);
        }
    }
}
