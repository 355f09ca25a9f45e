using System;
using System.Collections.Generic;
using UnityEngine;
using Sticky.Utils.Services;

namespace Game
{
    /// <summary>
    /// The prefab of each kind of enemy, loaded from Resources.
    /// </summary>
    public class EnemyLibrary : ScriptableObject, IService
    {
        [Serializable]
        private class EnemyPrefab
        {
            public EnemyType EnemyType;
            public GameObject Prefab;
        }

        [SerializeField]
        private List<EnemyPrefab> enemies = new List<EnemyPrefab>();

        /// <summary>
        /// The prefab of this kind of enemy; null when none is configured.
        /// </summary>
        public GameObject GetPrefab(EnemyType enemyType)
        {
            EnemyPrefab enemy = enemies.Find(e => e.EnemyType == enemyType);
            return enemy == null ? null : enemy.Prefab;
        }
    }
}
