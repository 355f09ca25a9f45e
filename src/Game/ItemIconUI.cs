/*
 * Fills an item slot from the item library with its background, icon, name and an optional
 * quantity. The one-argument Initialize sets up the single-item look. The quantity overload calls
 * it first, through virtual dispatch so a subclass override runs. It then switches to the small
 * icon and plural name when there is more than one.
 */
using UnityEngine;
using UnityEngine.UI;

using Sticky.Utils;
using Sticky.Utils.Services;

namespace Game
{
    public class ItemIconUI : MonoBehaviour
    {
        [SerializeField]
		protected UnityEngine.UI.Image itemBackground;
		[SerializeField]
        protected UnityEngine.UI.Image itemIcon;
		[SerializeField]
        protected UnityEngine.UI.Image itemSmallIcon;
		[SerializeField]
        private UIElement itemQuantityElement;
		[SerializeField]
		private UIElement itemNameElement;
        
		protected ItemLibrary itemLibrary;
		
		[SerializeField]
		private bool showPluralNameIfApplicableAndSet = true;
		
		protected UIElementTextSetting itemQuantityText => itemQuantityElement.Get<UIElementTextSetting>();
		protected UIElementTextSetting itemName => itemNameElement.Get<UIElementTextSetting>();
        
		public virtual void Initialize(string itemType)
		{
			itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();

			if (itemBackground != null)
			{
				itemBackground.sprite = itemLibrary.GetBackgroundForItem(itemType);
			}

			Sprite sprite = itemLibrary.GetSprite(itemType);

            //If for some reason the sprite is null, then hide image and don't overwrite last item sprite
            if (!sprite)
            {
				if(itemSmallIcon != null)
				{
					itemSmallIcon.gameObject.SetActive(false);
				}
                itemIcon.gameObject.SetActive(false);
            }
			else
			{
				if(itemSmallIcon != null)
				{
					// The small icon gets the sprite but stays hidden; the quantity overload shows
					// it when quantity is above 1.
					itemSmallIcon.gameObject.SetActive(false);
					itemSmallIcon.sprite = sprite;
				}
				if(itemIcon != null)
				{
					itemIcon.gameObject.SetActive(true);
					itemIcon.sprite = sprite;
				}
			}

			if(itemQuantityElement != null)
			{
				// Quantity is hidden here and is shown again only by the quantity overload.
				itemQuantityElement.gameObject.SetActive(false);
			}

			if(itemNameElement != null)
			{
				itemName.SetData(itemLibrary.GetItemConfigByItemType(itemType).Name);
			}
		}

		public void Initialize(string itemType, int quantity)
		{
			Initialize(itemType);

			if(quantity > 1)
			{
				itemQuantityElement.gameObject.SetActive(true);

				// N0 adds group separators from the current culture and no decimals, e.g. 1500
				// becomes "1,500" in English.
				itemQuantityText.SetData(quantity.ToString("N0"));

				if (itemSmallIcon != null)
				{
					if (itemIcon != null)
					{
						itemIcon.gameObject.SetActive(false);
					}
					itemSmallIcon.gameObject.SetActive(true);
				}

                ItemConfig itemConfig = itemLibrary.GetItemConfigByItemType(itemType);

				// The plural name replaces the singular one only when its localization key is
				// non-empty.
				if(itemNameElement != null && showPluralNameIfApplicableAndSet && !string.IsNullOrEmpty(itemConfig.PluralName.LocalizedKey))
				{
					itemName.SetData(itemConfig.PluralName);
				}
			}
		}
    }
}
