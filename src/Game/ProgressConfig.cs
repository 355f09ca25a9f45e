/*
 * Holds, as a Unity asset, the ordered progression levels; each level pairs a cumulative kiss
 * total with the reward items granted on reaching it.
 */
using Sticky.Utils.Weave;
using UnityEngine;
using System;

namespace Game
{
    [Serializable]
	public class ProgressConfig : ScriptableObject
	{
        [SerializeField]private ProgressLevel[] progressLevels;

        public ProgressLevel[] ProgressLevels
        {
            get { return progressLevels; }
        }
    }

    [Serializable]
    public class ProgressLevel
    {
        [SerializeField]
        [UnityEngine.Serialization.FormerlySerializedAs("kissesRequired")]private int totalKissesRequired;
        [SerializeField]private WeaveItem[] rewardItems;

        public int TotalKissesRequired
        {
            get { return totalKissesRequired; }
        }

        public WeaveItem[] RewardItems
        {
            get { return rewardItems; }
        }
    }
}
