using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// What a boost is: its type, how long it lasts, its description, the prefabs of its pickup and effects, and
    /// the inventory item that holds it for the boost bar (none for a boost only picked up in the tower).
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
        public string ItemType;
    }
}
