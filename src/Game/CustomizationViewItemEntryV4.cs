using Sticky.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    /// <summary>
    /// One outfit or trail in the customization view: its sprite, a lock while it is not owned and
    /// a highlight while it is the equipped one; a click is passed on to the view.
    /// </summary>
    public class CustomizationViewItemEntryV4 : MonoBehaviour
    {
        public delegate void ItemClickedHandler(CustomizationViewItemEntryV4 entry);
        public event ItemClickedHandler ItemClickedEvent = delegate { };

        [SerializeField]
        private StickyButton button;
        [SerializeField]
        private Image itemImage;
        [SerializeField]
        private GameObject lockedGO;
        [SerializeField]
        private GameObject selectedGO;

        public string ItemType { get; private set; }

        protected void Awake()
        {
            button.onClick.AddListener(delegate { ItemClickedEvent(this); });
        }

        public void Initialize(ItemConfig itemConfig, bool isEquipped, bool isOwned)
        {
            ItemType = itemConfig.ItemType;
            itemImage.sprite = itemConfig.ItemSprite;
            lockedGO.SetActive(!isOwned);
            SetSelected(isEquipped);
        }

        public void SetSelected(bool selected)
        {
            selectedGO.SetActive(selected);
        }
    }
}
