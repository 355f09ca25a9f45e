/*
 * A top bar that turns button clicks into navigation events and shows the player's level and
 * progress toward the next one. Awake attaches the click listeners, subscribes to the
 * ProgressionService progress and level-up events, records the fill bar's starting height and
 * draws once. OnDestroy removes the same two handlers. Every navigation click goes through the
 * channel handed over in RegisterCommunicationChannel, so clicks rely on that call having happened
 * first.
 */
using UnityEngine;
using Sticky.Utils;
using Sticky.Utils.Injection;
using Sticky.Utils.Services;

namespace Game
{
    public class TopBarUIV4 : MonoBehaviour, ICommunicant
    {
        [SerializeField] private StickyButton kissButton = null;

        [SerializeField] private UIElement tournamentButtonElement = null;
        [SerializeField] private UIElement achievementsButtonElement = null;
        [SerializeField] private UIElement storeButtonElement = null;
        [SerializeField] private StickyButton storeBackdropButton = null;
        [SerializeField] private UIElement settingsButtonElement = null;
        [SerializeField] private UIElement characterCustomizationElement = null;
        [SerializeField] private UIElement levelTextElement = null;
        [SerializeField] private RectTransform kissFill = null;
        [SerializeField] private Animator levelUpAnimator = null;
        private IEventDispatcher communicationChannel = null;
        private ProgressionService progressionService = null;
        private float kissStartSizeDeltaY = 0f;

        private StickyButton tournamentButton { get { return tournamentButtonElement.Get<StickyButton>(); } }
        private StickyButton achievementsButton { get { return achievementsButtonElement.Get<StickyButton>(); } }
        private StickyButton storeButton { get { return storeButtonElement.Get<StickyButton>(); } }
        private StickyButton settingsButton { get { return settingsButtonElement.Get<StickyButton>(); } }
        private StickyButton characterCustomizationButton { get { return characterCustomizationElement.Get<StickyButton>(); } }

        private UIElementTextSetting levelText { get { return levelTextElement.Get<UIElementTextSetting>(); } }

        protected void Awake()
        {
            kissButton.onClick.AddListener(OnKissButtonClickedEvent);

            tournamentButton.onClick.AddListener(OnTournamentButtonClickedEvent);

            achievementsButton.onClick.AddListener(OnAchievementButtonClickedEvent);

            storeButton.onClick.AddListener(OnStoreButtonClickedEvent);
            // The store backdrop is a second click target that raises the same store event.
            storeBackdropButton.onClick.AddListener(OnStoreButtonClickedEvent);

            settingsButton.onClick.AddListener(OnSettingsButtonClickedEvent);

            characterCustomizationButton.onClick.AddListener(OnCharacterCustomizationClickedEvent);

            progressionService = GlobalServiceLocator.Instance.Get<ProgressionService>();
            progressionService.ProgressUpdatedEvent += OnProgressUpdatedEvent;
            progressionService.LevelUpPerformedEvent += OnLevelUpPerformedEvent;

            // The fill's height at Awake is kept as its full-progress height, and UpdateKissButton
            // scales it by progress; for example, a height of 200 at progress 0.25 gives 50. This
            // must be read before the first UpdateKissButton call changes it.
            kissStartSizeDeltaY = kissFill.sizeDelta.y;
            UpdateKissButton();
        }

        protected void OnDestroy()
        {
            // Without these removals, the global service's events would keep calling handlers on
            // this destroyed component.
            progressionService.ProgressUpdatedEvent -= OnProgressUpdatedEvent;
            progressionService.LevelUpPerformedEvent -= OnLevelUpPerformedEvent;
        }

        /// <summary>
        /// Both progression handlers ignore their arguments and simply redraw from the service's
        /// current state.
        /// </summary>
        void OnLevelUpPerformedEvent(int level, Sticky.Utils.Weave.WeaveItem[] rewards)
        {
            UpdateKissButton();
        }

        void OnProgressUpdatedEvent(int oldKisses, int newKisses, float progressToNextLevel)
        {
            UpdateKissButton();
        }

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        /// <summary>
        /// Reads everything from ProgressionService on each call rather than from event arguments,
        /// which is why the same method also works for the first draw in Awake.
        /// </summary>
        void UpdateKissButton()
        {
            int kissAmount = progressionService.GetTotalKissesRequiredForNextLevel();
            kissFill.sizeDelta = new Vector2(kissFill.sizeDelta.x, kissStartSizeDeltaY * progressionService.GetProgressToNextLevel());
            levelText.SetData(progressionService.Level.ToString());
            // The levelUp animator flag is set when zero or fewer kisses are required for the next
            // level, and cleared otherwise.
            levelUpAnimator.SetBool("levelUp", kissAmount <= 0);
        }

        /// <summary>
        /// The navigation handlers only raise events; which screen opens is decided by whoever
        /// listens on the channel.
        /// </summary>
        private void OnKissButtonClickedEvent()
        {
            communicationChannel.Invoke(new GoToKissBookEvent());
        }

        private void OnTournamentButtonClickedEvent()
        {
            communicationChannel.Invoke(new GoToTourneysEvent());
        }

        private void OnCharacterCustomizationClickedEvent()
        {
            communicationChannel.Invoke(new GoToCustomizationScreenEvent());
        }

        private void OnAchievementButtonClickedEvent()
        {
            communicationChannel.Invoke(new GoToAchievementScreenEvent());
        }

        private void OnStoreButtonClickedEvent()
        {
            communicationChannel.Invoke(new GoToStoreScreenEvent());
        }

        private void OnSettingsButtonClickedEvent()
        {
            communicationChannel.Invoke(new GoToSettingsScreenEvent());
        }
    }
}
