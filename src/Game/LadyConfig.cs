/*
 * Serialized settings for one lady: whether she is enabled, her LadyType, the item that unlocks
 * her, her sprites, her prefab, and her localized name and description. LadyLibrary filters on
 * IsEnabled, sorts by the number in LadyType, and only picks ladies whose unlock item the
 * inventory holds at least once.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Weave;

namespace Game
{
    [System.Serializable]
    public class LadyConfig
    {
        [SerializeField]
        private bool isEnabled;
        [SerializeField]
        private LadyType ladyType;
        /// <summary>
        /// LadyLibrary checks this against inventory quantities and compares it with unlock item
        /// strings.
        /// </summary>
        [SerializeField]
        [ConstantTag(typeof(string), typeof(ItemType))]
        private string ladyUnlockItem;
        [SerializeField]
        private new Sprite sprite;
        [SerializeField]
        private new Sprite backgroundSprite;
        [SerializeField]
        private GameObject prefab;
        [SerializeField]
        private SerializedString ladyName;
        [SerializeField]
        private SerializedString ladyDescription;

        public bool IsEnabled { get { return isEnabled; } }
        public LadyType LadyType { get { return ladyType; } }
        public string LadyUnlockItem { get { return ladyUnlockItem; } }
        public Sprite Sprite { get { return sprite; } }
        public Sprite BackgroundSprite { get { return backgroundSprite; } }
        public GameObject Prefab { get { return prefab; } }
        public SerializedString LadyName { get { return ladyName; } }
        public SerializedString LadyDescription { get { return ladyDescription; } }
    }
}
