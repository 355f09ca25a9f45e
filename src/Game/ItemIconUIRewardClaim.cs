/*
 * Variant of the item slot for reward claims; it picks its look by item category and never touches
 * the quantity element itself.
 */
using UnityEngine;
using Sticky.Utils.Services;

namespace Game
{
    public class ItemIconUIRewardClaim : ItemIconUI
    {
        public override void Initialize(string itemType)
        {

            itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();
            
            itemName.SetData(itemLibrary.GetItemConfigByItemType(itemType).Name);

            // Characters show the full sprite on the large icon with no background; other items
            // use the small icon over their background.
            if (itemLibrary.GetItemConfigByItemType(itemType).Category == CategoryType.CHARACTER)
			{
				itemIcon.sprite = itemLibrary.GetFullSprite(itemType);
				itemIcon.gameObject.SetActive(true);
				itemSmallIcon.gameObject.SetActive(false);
				itemBackground.gameObject.SetActive(false);
			}
			else
			{
				itemSmallIcon.sprite = itemLibrary.GetSprite(itemType);
				itemBackground.sprite = itemLibrary.GetBackgroundForItem(itemType);

				itemSmallIcon.gameObject.SetActive(true);
				itemBackground.gameObject.SetActive(true);
				itemIcon.gameObject.SetActive(false);
			}
        }
    }
}
