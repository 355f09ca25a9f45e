using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// What a boost is: its type, how long it lasts, its description and the prefabs of its pickup and effects.
    /// </summary>
    [Serializable]
    public class BoostConfig
    {
        public BoostType BoostType;
        public float Duration;
        public string Description;
        public GameObject PickupPrefab;
        public GameObject InGamePrefab;
        public GameObject PlayerFeedbackPrefab;
    }
}
