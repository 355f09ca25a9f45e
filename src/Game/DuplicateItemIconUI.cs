/*
 * Extends the item icon so that, when the inventory reports the item as a duplicate, it plays a
 * duplicate animation after a short delay and shows how many tickets the duplicate is worth.
 */
using System.Collections;
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Game
{
    public class DuplicateItemIconUI : ItemIconUI
    {
        [SerializeField]
        Animator itemAnimator;
        [SerializeField]
        UIElement duplicateQuantityElement;

        [Header("Duplicate")]
        [SerializeField]
        float waitBeforeShowDuplicate = 0.5f;

        /// <summary>
        /// Parameter hash computed once per instance for the duplicate bool on the animator.
        /// </summary>
        int duplicateHash = Animator.StringToHash("duplicate");

        DuplicateLootService duplicateLootService;
        ItemConfig itemConfig;

        UIElementTextSetting duplicateQuantityText { get { return duplicateQuantityElement.Get<UIElementTextSetting>(); } }

        #region ItemIconUI
        /// <summary>
        /// Override the initialize to call base and also initialize the rest
        /// </summary>
        /// <param name="itemType">Item type.</param>
        public override void Initialize(string itemType)
        {
            base.Initialize(itemType);

            duplicateLootService = GlobalServiceLocator.Instance.Get<DuplicateLootService>();
            var inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
            // The itemLibrary used here is the one base.Initialize sets up, so the base call must
            // come first.
            itemConfig = itemLibrary.GetItemConfigByItemType(itemType);
            if (inventoryService.IsDuplicateItem(itemType))
            {
                // Started on the shared CoroutineService with this as owner, not on this
                // MonoBehaviour itself.
                GlobalServiceLocator.Instance.Get<CoroutineService>().StartCoroutine(ShowDuplicatePrize(), this);
            }
        }

        IEnumerator ShowDuplicatePrize()
        {
            // Realtime wait, so the delay passes even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(waitBeforeShowDuplicate);

            //Be sure ui did not dissapear
            if(this == null || !gameObject)
            {
                // Stops quietly if the icon was destroyed during the wait.
                yield break;
            }

            if (itemAnimator != null)
            {

                itemAnimator.SetBool(duplicateHash, true);
            }

            // The ticket count comes from the duplicate loot service for this item's config and is
            // shown with an "x" suffix, for example 3 becomes "3x".
            int ticketAmount = duplicateLootService.GetBoostPackValueForRarity(itemConfig);
            if (duplicateQuantityElement != null)
            {
                duplicateQuantityElement.gameObject.SetActive(true);
                duplicateQuantityText.SetData(ticketAmount + "x");
            }
        }

        #endregion
    }
}
