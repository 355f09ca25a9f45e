/*
 * Presents one item from the first queued reward popup. Awake picks that item, preferring any
 * non-character, non-trail item, and adds it to the inventory unless it is a duplicate. It then
 * marks the item claimed on the popup data and shows it in one of five icon views, chosen by
 * category or item type. For a duplicate, the wear button is disabled and a coroutine grants boost
 * packs and later triggers the duplicate animation. Next leaves via NextEvent, while Wear marks
 * the reward claimed, equips the item and jumps to customization. Music is paused for the reward
 * sound and resumed afterwards or on destroy.
 */
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Audio;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class ClaimRewardUI : MonoBehaviour, ICommunicant
    {
        [SerializeField]
        private ItemIconUI coinUI;

        [SerializeField]
        private ItemIconUI kissUI;

        [SerializeField]
        private ItemIconUI gearUI;

        [SerializeField]
        private ItemIconUI boostPackUI;

        [SerializeField]
        private ItemIconUI boostUI;

        [SerializeField]
        private UIElement nextButtonElement;

        [SerializeField]
        private UIElement wearButtonElement;

        [SerializeField]
        private UIElement duplicateAmountTextElement;

        [SerializeField]
        private Animator duplicateAnimator;

        [SerializeField]
        private float timeBeforeDuplicateIsShown = 1.5f;

        [SerializeField]
        private AudioAsset rewardUIAudioImpl;

        private IEventDispatcher communicationChannel;
        private InventoryService inventoryService;
        private EquipmentService equipmentService;
        private RewardPopupService rewardPopupService;
        private ItemLibrary itemLibrary;
        private DuplicateLootService duplicateLootService;
        private GlobalEvents globalEvents;

        private MusicService musicService;
        private AudioService audioService;

        private RewardPopupData rewardPopupData;

        private string displayedItemType = string.Empty;

        private StickyButton nextButton => nextButtonElement.Get<StickyButton>();
        private StickyButton wearButton => wearButtonElement.Get<StickyButton>();

        private UIElementTextSetting duplicateAmountText => duplicateAmountTextElement.Get<UIElementTextSetting>();

        protected void Awake()
        {
            HideAll();

            rewardPopupService = GlobalServiceLocator.Instance.Get<RewardPopupService>();
            equipmentService = GlobalServiceLocator.Instance.Get<EquipmentService>();
            inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
            duplicateLootService = GlobalServiceLocator.Instance.Get<DuplicateLootService>();
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();

            musicService = GlobalServiceLocator.Instance.Get<MusicService>();
            audioService = GlobalServiceLocator.Instance.Get<AudioService>();

            // With no queued rewards, the screen asks to close at once and skips wiring the
            // buttons and starting the coroutines.
            if (rewardPopupService.Rewards == null || rewardPopupService.Rewards.Count == 0)
            {
                CloseScreen();
                return;
            }

            nextButton.onClick.AddListener(OnNextButtonClickedEvent);
            wearButton.onClick.AddListener(OnWearButtonClickedEvent);

            rewardPopupData = rewardPopupService.Rewards[0];
            itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();
            // Only this one item is claimed and displayed per screen; ClaimItem below records it
            // on the popup data.
            WeaveItem rewardItem = SelectRewardGearLast(rewardPopupData.Rewards);
            displayedItemType = rewardItem.ItemType;
            ItemConfig itemConfig = itemLibrary.GetItemConfigByItemType(displayedItemType);
            CategoryType categoryType = itemConfig.Category;

            // Checked before any add. Duplicates are not added again, and StartDuplicateAnimation
            // grants boost packs for them instead.
            bool isDuplicated = inventoryService.IsDuplicateItem(displayedItemType);
            if (!isDuplicated)
            {
                inventoryService.AttemptAddItemQuantity(rewardItem.ItemType, rewardItem.Quantity, rewardPopupData.GainData);
            }
            rewardPopupData.ClaimItem(rewardItem);

            ItemIconUI selectedUI;
            // Character and trail items share the gear view. Other items map by exact type name,
            // and anything unmatched falls through to the boost view.
            if (categoryType == CategoryType.CHARACTER || categoryType == CategoryType.TRAIL)
            {
                selectedUI = gearUI;
            }
            else if (displayedItemType == "coin")
            {
                selectedUI = coinUI;
            }
            else if (displayedItemType == "kiss")
            {
                selectedUI = kissUI;
            }
            else if (displayedItemType == "boostPack")
            {
                selectedUI = boostPackUI;
            }
            else
            {
                selectedUI = boostUI;
            }
            selectedUI.gameObject.SetActive(true);
            selectedUI.Initialize(displayedItemType, rewardItem.Quantity);

            if (isDuplicated)
            {
                wearButton.interactable = false;
                StartCoroutine(StartDuplicateAnimation(itemConfig, rewardItem));
            }

            StartCoroutine(PlayMusic());
        }

        protected void OnDestroy()
        {
            // Resumes music in case the screen goes away before PlayMusic finishes, and stops the
            // duplicate and music coroutines.
            musicService.Unpause();
            StopAllCoroutines();
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        private IEnumerator StartDuplicateAnimation(ItemConfig itemConfig, WeaveItem item)
        {
            // The pack count comes from the item's rarity via the duplicate loot service and is
            // granted at once, before the wait. The gain data copies the popup's source,
            // tournament, achievement and IAP fields, with the extra flag set to true.
            int amount = duplicateLootService.GetBoostPackValueForRarity(itemConfig);
            duplicateAmountText.SetData(amount + "x");

            inventoryService.AttemptAddItemQuantity("boostPack", amount, new ItemGainData(rewardPopupData.GainData.GainSource, true, rewardPopupData.GainData.TournamentID, rewardPopupData.GainData.AchievementID, rewardPopupData.GainData.IAPSKU));

            // Uses a real-time wait, so the animation delay ignores Time.timeScale.
            yield return new WaitForSecondsRealtime(timeBeforeDuplicateIsShown);

            duplicateAnimator.SetBool("duplicate", true);
        }

        /// <summary>
        /// Returns the first reward whose category is neither CHARACTER nor TRAIL, and falls back
        /// to the first element when every item is gear. For example, [trail, coin] yields coin and
        /// [character, trail] yields the character. An empty array throws IndexOutOfRangeException.
        /// </summary>
        private WeaveItem SelectRewardGearLast(WeaveItem[] rewards)
        {
            foreach (WeaveItem item in rewards)
            {
                ItemConfig itemConfig = itemLibrary.GetItemConfigByItemType(item.ItemType);
                if (itemConfig.Category != CategoryType.CHARACTER && itemConfig.Category != CategoryType.TRAIL)
                {
                    return item;
                }
            }
            return rewards[0];
        }

        private void OnNextButtonClickedEvent()
        {
            CloseScreen();
        }

        private void OnWearButtonClickedEvent()
        {
            // Only Wear marks the reward claimed on the popup service; Next just leaves.
            rewardPopupService.SetRewardClaimed(rewardPopupData);
            equipmentService.EquipItem(inventoryService.GetItemData(displayedItemType), true);
            communicationChannel.Invoke(new GoToCustomizationScreenEvent());
        }

        private void HideAll()
        {
            coinUI.gameObject.SetActive(false);
            kissUI.gameObject.SetActive(false);
            gearUI.gameObject.SetActive(false);
            boostPackUI.gameObject.SetActive(false);
            boostUI.gameObject.SetActive(false);
        }

        private void CloseScreen()
        {
            communicationChannel.Invoke(new NextEvent());
        }

        private IEnumerator PlayMusic()
        {
            musicService.Pause();
            globalEvents.Invoke(new UIAudioEvent("END_SCREEN"));

            // The timer length is the reward clip's length less 1.5 seconds. The loop yields one
            // frame at a time while the timer tests true, then the background music resumes.
            Timer t = new Timer(rewardUIAudioImpl.Clip.length - 1.5f, true);

            while (t)
            {
                yield return null;
            }

            musicService.Unpause();
        }
    }
}
