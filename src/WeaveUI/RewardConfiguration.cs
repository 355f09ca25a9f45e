/*
 * Serializable description of how one reward item is shown: its item ID, icon sprite or icon URL,
 * and a localized prefix and name. ItemName builds the display string from these localized values
 * after stripping the debug localization markers.
 */
using Sticky.Utils;
using Sticky.Utils.Weave;
using UnityEngine;

namespace WeaveUI {

    [System.Serializable]
    public class RewardConfiguration {

        [SerializeField, ConstantTag(typeof(string), typeof(ItemType))]
        private string itemID;

        [SerializeField]
        private Sprite icon;

        [SerializeField]
        private string iconURL;

        [SerializeField]
        private SerializedString itemPrefix;

        [SerializeField]
        private SerializedString itemName;

        public RewardConfiguration() { }

        public RewardConfiguration (string itemID, Sprite icon, string iconURL, SerializedString itemPrefix, SerializedString itemName) {
            this.itemID = itemID;
            this.icon = icon;
            this.iconURL = iconURL;
            this.itemPrefix = itemPrefix;
            this.itemName = itemName;
        }

        public string ItemID { get { return itemID; } }
        public Sprite Icon { get { return icon; } }
        public string IconURL { get { return iconURL; } }
        public SerializedString ItemPrefix { get { return itemPrefix; } }

        public string ItemName {
            get {
                // The prefix is used only when it exists and is non-empty. For example, prefix
                // "Gold" and name "Hat" give "Gold Hat", while an empty prefix gives just "Hat".
                return itemPrefix == null || string.IsNullOrEmpty(itemPrefix.value.Value) ? 
                    StringItem.RemoveDebugLocalizationMarker((string)itemName.value) : 
                    StringItem.RemoveDebugLocalizationMarker(itemPrefix.value.Value) + " " + StringItem.RemoveDebugLocalizationMarker((string)itemName.value);
            }
        }
    }
}
