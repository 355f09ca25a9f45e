/*
 * Fills a reward row for non-wearable items: the icon, a category title on top and, depending on
 * the category, a quantity, a lady name or the item name below.
 */
using UnityEngine;
using Sticky.Utils;

namespace Game
{
    public class NonWearableLevelUpRewardViewV4 : LevelUpRewardViewV4
    {
        public override void Initialize(ItemConfig itemConfig, int quantity)
        {
            imageIcon.sprite = itemConfig.ItemSprite;

            SerializedString unlockTitle = unlockTitleLibrary.GetUnlockTitleBasedOnCategoryType(itemConfig.Category);
            // The category title is set for every category, and the currency branch replaces it
            // with a per-currency title.
            topText.SetData(unlockTitle);

            if (itemConfig.Category == CategoryType.CURRENCY)
            {
                unlockTitle = unlockTitleLibrary.GetUnlockTitleBasedOnCurrency(itemConfig.ItemType);
                topText.SetData(unlockTitle);
                // The quantity is shown with an "x" suffix, e.g. 3 becomes "3x".
                bottomText.SetData(quantity + "x");
            }
            else if (itemConfig.Category == CategoryType.BOOST_PACK)
            {
                topText.SetData(unlockTitle);
                bottomText.SetData(quantity + "x");
            }
            else if(itemConfig.Category == CategoryType.PRINCESS)
            {
                // If no lady matches the unlock item, the bottom text keeps whatever the prefab
                // had.
                LadyConfig ladyConfig = ladyLibrary.GetLadyConfigFromUnlockItem(itemConfig.ItemType);
                if(ladyConfig != null)
                    bottomText.SetData(ladyConfig.LadyName);
            }
            else
                bottomText.SetData(itemConfig.Name);
        }
    }
}
