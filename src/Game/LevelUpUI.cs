/*
 * Runs the level-up screen: it animates the kiss progress bar and counter through every pending
 * level-up, grants each level's rewards and lists them, then shows progress toward the next level
 * and reveals the exit buttons. Awake caches services and draws the last saved state. Start
 * launches the LevelUp coroutine, which waits for the state handler to reach "Idle", repeats
 * AnimateToLevelUpAnimation while level-ups are available, then plays the remainder animation and
 * calls Finish. The bar is a RectTransform scaled on y.
 */
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils;
using System.Collections;
using Sticky.Utils.Services;
using Sticky.Utils.PlayerScripts;
using Sticky.Utils.Weave;
using Sticky.Utils.Injection;

namespace Game
{
    public class LevelUpUI : MonoBehaviour, ICommunicant
    {
        [SerializeField]
        private SerializedString maxLevelString;

        [SerializeField]
        private BiomechanicStateHandler biomechanicStateHandler;

        [SerializeField]
        private GameObject wearablePrefab;

        [SerializeField]
        private GameObject nonWearablePrefab;

        [SerializeField]
        private ParticleSystem levelUpParticles;

        [SerializeField]
        private RectTransform rewardListRoot;

        [SerializeField]
        private RectTransform kissProgressBarRect;

        [SerializeField]
        private RectTransform bigKissRect;

        [SerializeField]
        private UIElement kissAmountElement;

        [SerializeField]
        private UIElement levelTextElement;

        [SerializeField]
        private UIElement continueButtonElement;

        [SerializeField]
        private UIElement bookButtonElement;

        [SerializeField]
        private LayoutElement emptyLayoutElement;

        /// <summary>
        /// Y scale used at zero progress; with 0.06, progress 0.5 maps to 0.06 + 0.94 * 0.5 = 0.53.
        /// </summary>
        [SerializeField]
        private float kissFillBottomMargin = 0.06f;

        private InventoryService inventoryService;
        private ItemLibrary itemLibrary;
        private ProgressionService progressionService;
        private GlobalEvents globalEvents;

        /// <summary>
        /// Spacer height captured in Awake, before MoveInScreen first sets minHeight to 0.
        /// </summary>
        private float emptyLayoutElementHeight;
        private IEventDispatcher communicationChannel;

        private UIElementTextSetting kissAmountText
        {
            get
            {
                return kissAmountElement.Get<UIElementTextSetting>(null);
            }
        }

        private UIElementTextSetting levelText
        {
            get
            {
                return levelTextElement.Get<UIElementTextSetting>(null);
            }
        }

        protected void Awake()
        {
            inventoryService = GlobalServiceLocator.Instance.Get<InventoryService>();
            itemLibrary = GlobalServiceLocator.Instance.Get<ItemLibrary>();
            progressionService = GlobalServiceLocator.Instance.Get<ProgressionService>();
            globalEvents = GlobalServiceLocator.Instance.Get<GlobalEvents>();

            // The continue and book buttons stay hidden until Finish; the book button is optional
            // and may be unassigned.
            continueButtonElement.gameObject.SetActive(false);

            if (bookButtonElement != null)
                bookButtonElement.gameObject.SetActive(false);

            levelText.SetVariable("level", progressionService.Level.ToString());
            SetCurrentKissesAmount(progressionService.GetLastSavedRelativeProgressAmount());
            // Draws the state from before this level-up, e.g. LastProgressSaved 0.5 gives a y
            // scale of 0.53 with the default margin.
            kissProgressBarRect.localScale = Vector3.Lerp(new Vector3(1, kissFillBottomMargin, 1), Vector3.one, progressionService.LastProgressSaved);
            SetNeededKissesAmount(progressionService.GetKissesRequiredForNextLevelFromPreviousLevel());
            SetIcon(itemLibrary.GetItemConfigByItemType("kiss").ItemSprite);

            emptyLayoutElementHeight = emptyLayoutElement.minHeight;
        }

        protected void Start()
        {
            StartCoroutine(LevelUp());
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        private IEnumerator LevelUp()
        {
            yield return biomechanicStateHandler.WaitUntillIsInState("Idle");

            // One pass per level; the loop ends only when the service reports no level-ups left.
            while (progressionService.NumLevelUpsAvailable != 0)
                yield return AnimateToLevelUpAnimation();

            yield return PlayRestLeftForNextLevelAnimation();

            Finish();

            // Analytics fires after Finish, with the level reached.
            GlobalServiceLocator.Instance.Get<AnalyticsService>().SendLevelUpEvent(progressionService.Level);
        }

        private IEnumerator AnimateToLevelUpAnimation()
        {
            yield return null;

            // Over 0.25 s the counter runs from the saved relative progress to the amount needed
            // while the bar grows from its current scale to full; the int cast truncates
            // intermediate values.
            int kissesNeeded = progressionService.GetKissesRequiredForNextLevelFromPreviousLevel();
            int lastSavedRelativeProgress = progressionService.GetLastSavedRelativeProgressAmount();

            SetNeededKissesAmount(kissesNeeded);

            Vector3 previousScale = kissProgressBarRect.localScale;

            Timer timer = new Timer(0.25f, true);
            while (timer)
            {
                SetCurrentKissesAmount((int)Math.Lerp(lastSavedRelativeProgress, kissesNeeded, timer.progress));
                kissProgressBarRect.localScale = Vector3.Lerp(previousScale, Vector3.one, timer.progress);
                yield return null;
            }

            SetCurrentKissesAmount(kissesNeeded);
            kissProgressBarRect.localScale = Vector3.one;

            WeaveItem[] weaveItems;
            // Rewards and the level-up animation happen only when the service confirms the
            // level-up; otherwise the bar stays full and the loop checks again.
            if (progressionService.PerformLevelUp(out weaveItems))
            {
                foreach (var item in weaveItems)
                    AddRewardToInventory(item);

                yield return PlayLevelUpAnimation();
            }
        }

        /// <summary>
        /// Writes the final resting state after the remainder animation: an empty bar and the
        /// max-level text when there is no next level, otherwise the exact counter and bar scale
        /// for current progress.
        /// </summary>
        private void SetRestLeftEnd()
        {
            if (progressionService.GetNextLevel() == null)
            {
                kissProgressBarRect.localScale = new Vector3(1, Vector3.zero.y, 1);
                SetMaxKissesAmount();
                return;
            }

            progressionService.SetLastSavedProgressAmountToCurrentKissAmount();
            int kissesAmount = progressionService.GetKissesEarnedTowardsNextLevel(false);
            float progress = progressionService.GetProgressToNextLevel();

            SetCurrentKissesAmount(kissesAmount);
            kissProgressBarRect.localScale = Vector3.Lerp(new Vector3(1, kissFillBottomMargin, 1), Vector3.one, progress);
        }

        private IEnumerator PlayRestLeftForNextLevelAnimation()
        {
            // Progress is saved before the max-level check, so both branches leave the saved
            // amount at the current kiss count.
            progressionService.SetLastSavedProgressAmountToCurrentKissAmount();

            if (progressionService.GetNextLevel() == null)
            {
                kissProgressBarRect.localScale = new Vector3(1, Vector3.zero.y, 1);
                SetMaxKissesAmount();
                yield break;
            }

            int kissesAmount = progressionService.GetKissesEarnedTowardsNextLevel(false);
            float progress = progressionService.GetProgressToNextLevel();
            Vector3 target = Vector3.Lerp(new Vector3(1, kissFillBottomMargin, 1), Vector3.one, progress);

            SetNeededKissesAmount(progressionService.GetKissesRequiredForNextLevelFromPreviousLevel());

            // Over 0.5 s the counter counts up from 0 and the bar grows from the margin, since the
            // last level-up emptied it; SetRestLeftEnd then sets exact values.
            Timer endTimer = new Timer(0.5f, true);
            while (endTimer)
            {
                SetCurrentKissesAmount((int)Math.Lerp(0, kissesAmount, endTimer.progress));
                kissProgressBarRect.localScale = Vector3.Lerp(new Vector3(1, kissFillBottomMargin, 1), target, endTimer.progress);
                yield return null;
            }

            SetRestLeftEnd();
        }

        /// <summary>
        /// Updates the level label, plays the sound, emits 10 to 14 particles (the int Random.Range
        /// excludes 15), empties the bar for the next level, and over 0.5 s pulses bigKissRect from
        /// 1 to 1.25 at the midpoint and back.
        /// </summary>
        private IEnumerator PlayLevelUpAnimation()
        {
            levelText.SetVariable("level", progressionService.Level.ToString());

            Timer timer = new Timer(0.5f, true);

            Vector3 fromScale = Vector3.one;
            Vector3 toScale = Vector3.one * 1.25f;

            globalEvents.Invoke(new UIAudioEvent("KISSBOOK_KISS"));

            levelUpParticles.Emit(Random.Range(10, 15));

            AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(.5f, 1), new Keyframe(1, 0));

            kissProgressBarRect.localScale = new Vector3(1, 0, 1);

            while (timer)
            {
                bigKissRect.localScale = Vector3.Lerp(fromScale, toScale, curve.Evaluate(timer.progress));
                yield return null;
            }

            bigKissRect.localScale = Vector3.one;
        }

        /// <summary>
        /// Grows the spacer from 0 back to its captured height over 0.5 s; each added reward starts
        /// another run, and overlapping runs all write minHeight.
        /// </summary>
        private IEnumerator MoveInScreen()
        {
            emptyLayoutElement.minHeight = 0;

            Timer timer = new Timer(0.5f, true);
            while(timer)
            {
                emptyLayoutElement.minHeight = Mathf.Lerp(0, emptyLayoutElementHeight, timer.progress);
                yield return null;
            }

            emptyLayoutElement.minHeight = emptyLayoutElementHeight;
        }

        private void Finish()
        {
            continueButtonElement.gameObject.SetActive(true);

            if (bookButtonElement != null)
                bookButtonElement.gameObject.SetActive(true);
        }

        private void AddRewardToInventory(WeaveItem weaveItem)
        {
            // The inventory add is attempted first; a view is spawned only if it succeeded and the
            // item type has a config.
            bool wasAdded = inventoryService.AttemptAddItemQuantity(weaveItem.ItemType, weaveItem.Quantity, new ItemGainData("LEVEL_UP", false));
            ItemConfig itemConfig = itemLibrary.GetItemConfigByItemType(weaveItem.ItemType);

            if (itemConfig != null)
            {
                if (wasAdded)
                {
                    GameObject prefab = nonWearablePrefab;

                    // Characters and trails use the wearable view, which has an equip button;
                    // every other category uses the non-wearable view.
                    if (itemConfig.Category == CategoryType.CHARACTER || itemConfig.Category == CategoryType.TRAIL)
                        prefab = wearablePrefab;

                    var viewItem = Instantiate<GameObject>(prefab, rewardListRoot);
                    viewItem.transform.Reset();
                    // Index 1 places each new reward right after the root's first child, ahead of
                    // earlier rewards in sibling order.
                    viewItem.transform.SetSiblingIndex(1);

                    var rewardView = viewItem.GetComponent<LevelUpRewardViewV4>();
                    // Unity runs the new view's Awake during Instantiate when the prefab is
                    // active, so its services are set before Initialize.
                    rewardView.Initialize(itemConfig, weaveItem.Quantity);
                    rewardView.RegisterCommunicationChannel(communicationChannel);

                    StartCoroutine(MoveInScreen());
                }
            }
        }

        private void SetIcon(Sprite sprite)
        {
            // The kiss text has an "icon" image placeholder plus "minvalue" and "maxvalue" text
            // placeholders, filled by the setters below; SetMaxKissesAmount replaces the whole
            // text instead.
            kissAmountText.SetImageVariable("icon", sprite);
        }

        private void SetCurrentKissesAmount(int currentAmount)
        {
            kissAmountText.SetVariable("minvalue", currentAmount.ToString());
        }

        private void SetNeededKissesAmount(int maxAmount)
        {
            kissAmountText.SetVariable("maxvalue", maxAmount.ToString());
        }

        private void SetMaxKissesAmount()
        {
            kissAmountText.SetData(maxLevelString);
        }
    }
}
