/*
 * Shows one lady per page of the kiss book, navigated with next and previous buttons or horizontal
 * swipes. Every change goes through SetForLady, which plays the page out via the animator, waits
 * for the "Out" state, fills in picture, name and bio, then either scatters kiss icons for the
 * lady's total received kisses or shows the level needed to unlock her, and plays the page back
 * in. isChangingPage blocks further navigation until the slide-in ends. Services and the lady list
 * are fetched in Awake, and each enable restarts on the first lady.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.PlayerScripts;
using Sticky.Utils.Tracking;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class KissesUIV4 : MonoBehaviour, ICommunicant
    {
        [SerializeField]
        private Animator princessPageAnimator;
        [SerializeField]
        private BiomechanicStateHandler biomechanicStateHandler;

        [SerializeField]
        private HorizontalLayoutGroup horizontalLayoutGroup;

        [SerializeField]
        private GameObject kissPrefab;
        [SerializeField]
        private GameObject lockedElements;
        [SerializeField]
        private GameObject unlockedElements;
        [SerializeField]
        private RectTransform[] kissTransforms;
        [SerializeField]
        private Image ladyBackgroundImage;
        [SerializeField]
        private Image ladyImage;

        [SerializeField]
        private UIElement ladyNameTextElement;
        [SerializeField]
        private UIElement ladyBioTextElement;

        [SerializeField]
        private LocalizedText kissCounterText;
        [SerializeField]
        private UIElement kissesRequiredTextElement;

        [SerializeField]
        private UIElement backButtonElement;

        [SerializeField]
        private StickyButton nextButton;
        [SerializeField]
        private StickyButton previousButton;

        private IEventDispatcher communicationChannel;

        private SwipeManager swipeManager;
        private StatLogger statLogger;

        private InventoryService inventoryService;
        private ProgressionService progressionService;
        private GlobalEvents globalEvents;

        private LadyConfig currentLady;

        private UIElementTextSetting ladyNameText => ladyNameTextElement.Get<UIElementTextSetting>();
        private UIElementTextSetting ladyBioText => ladyBioTextElement.Get<UIElementTextSetting>();
        private UIElementTextSetting kissesRequiredText => kissesRequiredTextElement.Get<UIElementTextSetting>();

        private SwipeManager.SwipeHandle swipe;

        private StickyButton backButton => backButtonElement.Get<StickyButton>();
        private List<LadyConfig> ladies;

        private int showHash = Animator.StringToHash("show");

        /// <summary>
        /// Caps the number of placement passes, not the icons displayed, which are further limited
        /// by the anchors in kissTransforms.
        /// </summary>
        private const int MAX_KISSES_SHOWN = 500;

        /// <summary>
        /// Set from the start of SetForLady until the slide-in finishes; GoToNextPage and
        /// GoToPreviousPage ignore input while it is true.
        /// </summary>
        private bool isChangingPage;

        /// <summary>
        /// Relies on Awake having filled ladies, which Unity runs before OnEnable on the same
        /// object.
        /// </summary>
        protected void OnEnable()
        {
            StartSetForLady(ladies[0]);
        }

        protected void Awake()
        {
            statLogger = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<StatLogger>();

            swipeManager = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<SwipeManager>();
            globalEvents = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<GlobalEvents>();
            inventoryService = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<InventoryService>();
            progressionService = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<ProgressionService>();
            ladies = Sticky.Utils.Services.GlobalServiceLocator.Instance.Get<LadyLibrary>().LadyConfigs;

            backButton.onClick.AddListener(OnBackButtonClickedEvent);
            nextButton.onClick.AddListener(OnNextButtonClickedEvent);
            previousButton.onClick.AddListener(OnPreviousButtonClickedEvent);

            // Removing first keeps the handler from being attached twice.
            swipeManager.onSwipeDetected -= OnSwipeDetectedEvent;
            swipeManager.onSwipeDetected += OnSwipeDetectedEvent;
        }

        protected void Update()
        {
            // Forcing a full refresh each frame makes the UI more responsive to changing items
            horizontalLayoutGroup.enabled = false;
            horizontalLayoutGroup.enabled = true;

            // Swipes arrive through the event and are handled here: a valid swipe longer than 100
            // goes to the previous lady for positive x and to the next for negative x, and is
            // consumed either way; a swipe that completes without qualifying is just dropped.
            if (swipe != null)
            {
                if (swipe.IsValid && swipe.Length > 100f)
                {
                    if (swipe.GeneralDirection.x > 0)
                    {
                        GoToPreviousPage();
                    }
                    else if (swipe.GeneralDirection.x < 0)
                    {
                        GoToNextPage();
                    }

                    swipe.Consume();
                    swipe.Finish();
                    swipe = null;
                }
                else if (swipe.HasBeenCompleted)
                {
                    swipe = null;
                }
            }
        }

        protected void OnDestroy()
        {
            swipeManager.onSwipeDetected -= OnSwipeDetectedEvent;
        }

        private void OnSwipeDetectedEvent(SwipeManager.SwipeHandle swipe)
        {
            this.swipe = swipe;
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        private void OnBackButtonClickedEvent()
        {
            // RegisterCommunicationChannel must have been called before the back button is used.
            communicationChannel.Invoke(new BackEvent());
        }

        private void OnNextButtonClickedEvent()
        {
            GoToNextPage();
        }

        private void OnPreviousButtonClickedEvent()
        {
            GoToPreviousPage();
        }

        private void OnShareButtonClickedEvent()
        {
        }

        private void GoToNextPage()
        {
            // Stops at the last lady; the current position is looked up by reference in ladies
            // each time.
            if (ladies.IndexOf(currentLady) != ladies.Count - 1 && !isChangingPage)
            {
                globalEvents.Invoke(new UIAudioEvent("KISSBOOK_TURNPAGE"));
                StartSetForLady(ladies[ladies.IndexOf(currentLady) + 1]);
            }
        }

        private void GoToPreviousPage()
        {
            if (ladies.IndexOf(currentLady) != 0 && !isChangingPage)
            {
                globalEvents.Invoke(new UIAudioEvent("KISSBOOK_TURNPAGE"));
                StartSetForLady(ladies[ladies.IndexOf(currentLady) - 1]);
            }
        }

        private void StartSetForLady(LadyConfig config)
        {
            // Cancels any transition in progress so only one SetForLady runs at a time.
            StopAllCoroutines();
            StartCoroutine(SetForLady(config));
        }

        private IEnumerator SetForLady(LadyConfig config)
        {
            isChangingPage = true;
            princessPageAnimator.SetBool(showHash, false);
            // Leaves the animator a frame to react to show being false before its state is polled.
            yield return null;

            while (!biomechanicStateHandler.IsInState("Out"))
            {
                yield return null;
            }
            
            currentLady = config;
            int enumIndex = ladies.IndexOf(config);
            int numLadyTypes = ladies.Count;

            // The first lady hides the previous button and the last hides the next button; with a
            // single lady both are hidden.
            nextButton.gameObject.SetActive(enumIndex < numLadyTypes - 1);
            previousButton.gameObject.SetActive(enumIndex > 0);

            // Runs in the same frame as PlaceKisses below, so old icons are cleared before new
            // ones go in.
            RemoveKisses();

            ladyImage.sprite = config.Sprite;
            ladyBackgroundImage.sprite = config.BackgroundSprite;

            ladyNameText.SetData(config.LadyName);
            ladyBioText.SetData(config.LadyDescription);

            // The stat is truncated to an int for the counter and the placement loop.
            int kissesReceived = (int)statLogger.GetStat(config.LadyType.ToString(), "TotalKissesReceived");

            // Unlocked means the player holds at least one of the lady's unlock item.
            if (inventoryService.GetItemQuantity(config.LadyUnlockItem) > 0)
            {
                ladyImage.gameObject.SetActive(true);
                lockedElements.SetActive(false);
                unlockedElements.SetActive(true);
                PlaceKisses(kissesReceived);
            }
            else
            {
                ladyImage.gameObject.SetActive(false);
                lockedElements.SetActive(true);
                unlockedElements.SetActive(false);
                kissesRequiredText.SetVariable("value", this.progressionService.GetLevelRequiredForReward(config.LadyUnlockItem).ToString());
            }
            princessPageAnimator.SetBool(showHash, true);
            while (biomechanicStateHandler.IsInState("SlideIn"))
            {
                yield return null;
            }

            isChangingPage = false;
        }

        private void RemoveKisses()
        {
            foreach (RectTransform rectTransform in kissTransforms)
            {
                for (int i = rectTransform.childCount; i > 0; i--)
                {
                    // Children are detached before Destroy because Destroy only takes effect later
                    // in the frame; without SetParent(null), childCount would stay nonzero and
                    // PlaceKisses would reuse icons that are about to vanish.
                    Transform child = rectTransform.GetChild(i - 1);
                    child.SetParent(null, false);
                    Destroy(child.gameObject);
                }
            }
        }

        private void PlaceKisses(int kissesReceived)
        {
            kissCounterText.UpdateText(kissesReceived.ToString("N0"));

            List<RectTransform> kissingRects = new List<RectTransform>(kissTransforms);
            // With 3 anchors and 5 kisses, passes one to three instantiate one icon in each
            // anchor, the pool then refills, and passes four and five only re-rotate existing
            // icons, so 3 icons show.
            for (int i = 0; i < Mathf.Min(kissesReceived, MAX_KISSES_SHOWN); i++)
            {
                // The integer Random.Range excludes its upper bound, so the tilt is between -80
                // and 79 degrees around the z axis.
                int kissOfLoveBabyTimeForYouAndMe = UnityEngine.Random.Range(-80, 80);
                GameObject go = null;
                RectTransform rect = kissingRects.Random();
                // Removing the chosen anchor means none is picked twice until the pool is
                // refilled.
                kissingRects.Remove(rect);
                Quaternion rot = Quaternion.AngleAxis(kissOfLoveBabyTimeForYouAndMe, Vector3.forward);
                if (rect.childCount > 0)
                {
                    go = rect.GetChild(0).gameObject;
                    go.transform.localRotation = rot;
                }
                else
                {
                    go = Instantiate(kissPrefab, rect.position, rot, rect);
                }

                // Moves the anchor to the end of its parent so the most recently placed kiss draws
                // on top.
                rect.SetSiblingIndex(rect.parent.childCount - 1);
                // Unity's overloaded null check ends the loop if this object has been destroyed.
                if (!gameObject)
                {
                    break;
                }
                if (kissingRects.Count == 0)
                {
                    kissingRects = new List<RectTransform>(kissTransforms);
                }
            }
        }
    }
}
